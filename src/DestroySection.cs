/*
 * Drives the centipede through a repeating attack over six path sections found under
 * "CentipedePathComplete". A "CoolDownFinished" event picks the nearest section start ahead of the
 * head. Update then switches path following to that section once the body comes within 50 units of
 * it. When the section path finishes, the motor stops and the laser mount gets "ReadyToFire" with
 * the section index. The mount's "FinishedFiring" reply moves the centipede onto the matching exit
 * path. When that exit path finishes, PathEnd returns the centipede to the main loop.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class DestroySection : MonoBehaviour {

	Transform MainSection;
	Transform Section1;
	Transform Section2;
	Transform Section3;
	Transform Section4;
	Transform Section5;
	Transform Section6;
	Transform SectionExit1;
	Transform SectionExit2;
	Transform SectionExit3;
	Transform SectionExit4;
	Transform SectionExit5;
	Transform SectionExit6;
	Transform animationTransform;
	
	public float SpeedReduce;

	/// <summary>
	/// Sections[i] and ExitSections[i] are filled in the same order, so one index names both a
	/// section and its exit. That index also reaches the laser as the building segment to fire on.
	/// </summary>
	List<Transform> Sections;
	List<Transform> ExitSections;
	
	Transform Head;
	
	bool havePath;
	bool onPath;
	/// <summary>
	/// True while the next finished path is an attack section, and false while it is an exit path.
	/// </summary>
	bool canfire;
	
	int sectionNumber;
	
	string pathname;
	string exitpathname;

	Vector3 currentPath;
	
	SteeringBehaviors myBehaviors;
	
	Animator myAnimator;
	
	Transform myLaser;
	Eventer LaserEventer;
	AIMotor myMotor;
	
	void Start () 
	{
		myMotor = transform.GetComponent<AIMotor>();
		canfire = true;
		animationTransform = transform.FindChild("Animation_Centipede_Moving");
		myAnimator = animationTransform.gameObject.GetComponent<Animator>();

		Sections = new List<Transform>();
		ExitSections = new List<Transform>();

		pathname = string.Empty;

		havePath = false;
		onPath = false;
		
		MainSection = GameObject.Find("CentipedePathComplete").transform;
		Section1 = MainSection.FindChild("CentipedePathPart1");
		Sections.Add(Section1);
		SectionExit1 = MainSection.FindChild("CentipedePathExitPart1");
		ExitSections.Add(SectionExit1);
		
		Section2 = MainSection.FindChild("CentipedePathPart2");
		Sections.Add(Section2);
		SectionExit2 = MainSection.FindChild("CentipedePathExitPart2");
		ExitSections.Add(SectionExit2);
		
		Section3 = MainSection.FindChild("CentipedePathPart3");
		Sections.Add(Section3);
		SectionExit3 = MainSection.FindChild("CentipedePathExitPart3");
		ExitSections.Add(SectionExit3);
		
		Section4 = MainSection.FindChild("CentipedePathPart4");
		Sections.Add(Section4);
		SectionExit4 = MainSection.FindChild("CentipedePathExitPart4");
		ExitSections.Add(SectionExit4);
		
		Section5 = MainSection.FindChild("CentipedePathPart5");
		Sections.Add(Section5);
		SectionExit5 = MainSection.FindChild("CentipedePathExitPart5");
		ExitSections.Add(SectionExit5);
		
		Section6 = MainSection.FindChild("CentipedePathPart6");
		Sections.Add(Section6);
		SectionExit6 = MainSection.FindChild("CentipedePathExitPart6");
		ExitSections.Add(SectionExit6);
		
		
		Eventer myEventer = ZeroInUnityExtenders.GetEventer(this);

		currentPath = Vector3.zero;
		myBehaviors = gameObject.GetComponent<SteeringBehaviors>();
		
		Head = transform.FindChild("Animation_Centipede_Moving").FindChild("Segment_Neck01").FindChild("Segment_Head");
		myLaser = Head.FindChild("LaserMount");
		
		LaserEventer = myLaser.gameObject.GetComponent<Eventer>();
		
		if(myEventer != null)
		{
			myEventer.Connect<CoolDownEventArg>("CoolDownFinished", OnCoolDown);
			myEventer.Connect<PathFinishedEventArg>("PathFinishedEvent", PathEnd);
			myEventer.Connect<FinishedFiringEventArg>("FinishedFiring", MergeOntoPath);
		}
	}
	
	void OnCoolDown(CoolDownEventArg eventArg)
	{
		Vector3 nearestStart = new Vector3();
		float leastDist = float.MaxValue;
		
		for(int i =0; i < Sections.Count; i++)
		{
			iTweenPath myPath = Sections[i].GetComponent<iTweenPath>();
			
			List<Vector3> mynodes = myPath.nodes;
			
			// find out if the path start is in front.

			Vector3 toFirstNode = (mynodes[0]-Head.transform.position).normalized; // this is a normalized representation of the first node position relative to head position
			// A negative dot product means the first node lies behind the head, so that section is
			// skipped.
			float DotProd = Vector3.Dot(toFirstNode, Head.transform.forward);
			
			if(DotProd < 0) //doesn't matter, because centipede can't travel backwards. Could if it could turn backwards though.
			{
				continue;
			}
			
			// get the distance from that node to the centipede.
			float myDist = Vector3.Distance(Head.transform.position, mynodes[0]);
			
			// The strict less-than keeps the earlier section on a tie. For example, if starts 80
			// and 120 units ahead both pass the check, the 80-unit one wins and sets sectionNumber
			// to its index.
			if(myDist < leastDist)
			{
				nearestStart = mynodes[0];
				leastDist = myDist;
				
				pathname = Sections[i].name;
				exitpathname = ExitSections[i].name;
				
				sectionNumber = i;
			}
		}
		
		// If every start lies behind the head, currentPath becomes Vector3.zero, while pathname,
		// exitpathname and sectionNumber keep their previous values.
		currentPath = nearestStart;
		
		havePath = true;
		
		print(pathname);
	}
	
	void PathEnd(PathFinishedEventArg eventArg)
	{
		if(canfire)
		{
			// A finish while following the main loop is ignored, so only a section path leads to
			// firing.
			if(myBehaviors.followPathSettings.PathRootName == "CentipedePathComplete")
			{
				return;
			}
			
			myAnimator.Play("Shoot");
			
			myMotor.Active = false;
			
			// Lerp runs once per event, so each velocity takes a single step toward zero. With
			// SpeedReduce 2 and a 0.02 s frame, linear velocity keeps 40 percent (t = 0.6) and
			// angular velocity keeps 96 percent (t = 0.04).
			transform.rigidbody.velocity = Vector3.Lerp(transform.rigidbody.velocity, Vector3.zero, SpeedReduce *15* Time.deltaTime);
			transform.rigidbody.angularVelocity = Vector3.Lerp(transform.rigidbody.angularVelocity, Vector3.zero, SpeedReduce *Time.deltaTime);
			
			myBehaviors.FollowPathActive = false;
			
			var readyArg = new ReadyToFireEventArg();
			readyArg.Amnt= sectionNumber;
			print ("Ready To Fire!");
			
			LaserEventer.Dispatch("ReadyToFire", readyArg);
			
			canfire = false;
		}
		else
		{
			// This branch runs at the end of an exit path. Following resumes the main loop from
			// its closest waypoint, and the laser restarts its cooldown countdown. The next
			// section finish will fire again.
			myBehaviors.FollowPathActivatePrevSettings("CentipedePathComplete");
			myBehaviors.followPathSettings.StartAtClosestWaypoint = true;
			
			myLaser.GetComponent<LaserPewPew>().movingTowardFiringPos = true;
			
			canfire = true;
		}
	}
	
	void MergeOntoPath(FinishedFiringEventArg arg)
	{
		transform.rigidbody.velocity = Vector3.zero;
		myAnimator.Play("Move");
		myMotor.Active = true;
		
		myBehaviors.FollowPathActivatePrevSettings(exitpathname);
		myBehaviors.followPathSettings.StartAtClosestWaypoint = true;
		myBehaviors.followPathSettings.ClosestWaypointViewArc = 90f;
		myBehaviors.followPathSettings.AcceptableDistance = 35f;
		
		// Cleared so that Update can activate the next section chosen by OnCoolDown.
		onPath = false;
	}
	
	void Update () 
	{
		if(havePath)
		{
			float dist = Vector3.Distance(transform.position, currentPath);
			
			if(dist < 50f)
			{
				// onPath keeps a section from being activated twice before MergeOntoPath clears
				// it. havePath is dropped either way, so the distance check stops running.
				if(!onPath)
				{
					myBehaviors.FollowPathActivatePrevSettings(pathname);
					onPath = true;
				}
				
				havePath = false;
			}
		}
	}
}
