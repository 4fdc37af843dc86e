using UnityEngine;

public class Node : MonoBehaviour {
	/// <summary>
	/// Index this node takes in Path.mypath. Values must be unique and lie from 0 to child count
	/// minus 1.
	/// </summary>
	public int arrayloc = 0;//arraylocation of the node - used for the createpath

}
