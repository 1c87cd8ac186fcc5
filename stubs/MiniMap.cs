// Stand-in for the minimap asset, which can't be had here: the map follows its target.
using UnityEngine;

public class UIMiniMap : MonoBehaviour {
	public Transform target;
}
