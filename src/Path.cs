using UnityEngine;

/// <summary>
/// Builds an ordered waypoint array from its child Node components and picks the next waypoint
/// according to myloop.
/// </summary>
public class Path : MonoBehaviour { //path is used to create an array of waypoints
	
	
	public GameObject[] mypath; //the array of waypoints - gameobject[]
	bool patrolend = false; //only used for patrolling 
	public Looping myloop;
	

	/// <summary>
	/// Order comes from each Node's arrayloc, not from the hierarchy order. A duplicate index
	/// overwrites an earlier node and leaves a null slot.
	/// </summary>
	public void Start(){ 
		// Sized to the direct child count, while nodes are gathered from all descendants.
		mypath = new GameObject[transform.childCount]; //initiate myPath
		//now begin at the beginning and collect the nodes that are to make up paths
		//the pathcreator uses these nodes to build the array so that chars can then follow
		//these paths - effectively waypoints!!
		
		foreach(Node nd in transform.GetComponentsInChildren<Node>()){//iterate through Nodes - nd is one node 
			mypath[nd.arrayloc] = nd.transform.gameObject;//set myPath[] to include this node
		}
	}
	
	//used to determine the end of the path
	//so that the next pathnode can be set	
	public bool Finished(Vector3 currentPos){ //used to find out if the path's finished
		
		// Positions are compared with Vector3 ==, which Unity treats as approximate equality. A
		// mover must sit on the node's position for it to count.
		switch(myloop){//for each type
			case Looping.NotLooped:
				if(currentPos == mypath[(mypath.Length-1)].transform.position){
					return true;
				}
				return false;
				
			case Looping.Looped:
				if(currentPos == mypath[(mypath.Length-1)].transform.position){
					return true;
				}
				return false;
				
			// Reverse modes run from the last node toward the first, so index 0 is the end.
			case Looping.ReverseLooped:
				if(currentPos == mypath[0].transform.position){
					return true;
				}
				return false;
				
			case Looping.NotLoopedReverse:
				if(currentPos == mypath[0].transform.position){
					return true;
				}
				return false;
				
			// Random selection never reports that it is finished.
			case Looping.RandomSelect:
				return false;
				
			// Patrol ends at either end of the path, which is where the direction flips.
			case Looping.Patrol:
				if(currentPos == mypath[0].transform.position || 
				   currentPos == mypath[(mypath.Length-1)].transform.position){
					return true;
				}
				return false;
				
		}
		return false;
	}
		
	/// <summary>
	/// Forward modes use FindNext and reverse modes use FindNextReverse. An unknown mode keeps the
	/// current position.
	/// </summary>
	public Vector3 SetNextWayPoint(Vector3 currentPos){
		//when at the end - decide what to do.

		switch(myloop){
		case Looping.NotLooped:
			return FindNext(currentPos);
		case Looping.Looped:
			return FindNext(currentPos);
		case Looping.ReverseLooped:
			return FindNextReverse(currentPos);
		case Looping.NotLoopedReverse:
			return FindNextReverse(currentPos);
		case Looping.RandomSelect:
			return FindNext(currentPos);
		case Looping.Patrol:
			return FindNext(currentPos);
		}		
		return currentPos;
	}
	
	//check for finished - if nt Finished - return the posiiton of the NEXT Node
	Vector3 FindNext(Vector3 currentPos){
		
		

		// Returns the node after currentPos, or handles the path end according to myloop.
		int k = 0;//just a counter!
		
		// At an end of the path: Looped restarts at 0, Patrol turns around, and NotLooped stays
		// where it is.
		if(Finished(currentPos)){
			if(myloop == Looping.Looped){
				return	 mypath[0].transform.position;//start again
			}
			if(myloop == Looping.Patrol){
				if(currentPos == mypath[0].transform.position){//back to beginning
					// Back at the start, so walk forward again toward node 1.
					patrolend = false;
					return mypath[1].transform.position;
				}
				else{
					// At the last node, so walk backward. patrolend makes later steps use k-1.
					patrolend = true;
					// Needs at least two nodes.
					return mypath[(mypath.Length-2)].transform.position;
				}

			}
			if(myloop == Looping.RandomSelect){//choose any randow node - 
				// The int overload of Random.Range excludes the upper bound.
				return mypath[Random.Range(0,mypath.Length)].transform.position;
			}
			
			
			//otherwise....for Looping.NotLooped 
			return currentPos;//return the same position- stop moving!!!!
		}
		else{//iterate through all the nodes - until you find the current pos
			for(int i=0;i<mypath.Length;i++){
				k=i;
			    if(mypath[k].transform.position == currentPos){	
					if(patrolend){
						return mypath[(k-1)].transform.position;	
					}
					//normal from here
					if(myloop == Looping.RandomSelect){
						int RandomNumber = Random.Range(0,mypath.Length);
						
						if(mypath[RandomNumber].transform.position == currentPos){
							return mypath[Random.Range(0,mypath.Length)].transform.position;
						}
						
						return mypath[RandomNumber].transform.position;
					}
					return mypath[(k+1)].transform.position;//go to the node 

			    }
			}//the for loop should always return something - need this...
			// Reached only if currentPos matches no node.
			return currentPos;
		}//ending else
	}
	
	
	//doesnt make alot of sense for "patrol" base type. Using for looping - change if needed
	//basically a reverse find - just do the opposit!! - The Finished()
	Vector3 FindNextReverse(Vector3 currentPos){
		
		int k = 0;//just a counter!
		
		// At node 0, ReverseLooped jumps to the last node and NotLoopedReverse stays put.
		if(Finished(currentPos)){
			if(myloop == Looping.ReverseLooped){
				return	 mypath[(mypath.Length-1)].transform.position;//start again
			}
			//for Looping.NotLoopedReverse - return the same position
			return currentPos;
		}
		else{//iterate through all the nodes - until you find the current pos
			for(int i=0;i<mypath.Length;i++){
				k = i;
			    if(mypath[k].transform.position == currentPos){						
					// Node 0 is handled by Finished above, so k-1 is at least 0 here.
					return mypath[(k-1)].transform.position;//go to the node 

			    }
			}//the for loop should always return something - need this...
			return currentPos;
		}//ending else
	}
	
}
