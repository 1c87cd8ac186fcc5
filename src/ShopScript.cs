using UnityEngine;
using System.Collections;

public class ShopScript : MonoBehaviour {

	// Tab 1 sells gold bars for real money, tab 2 money for gold bars.
	public GameObject Tab1, Tab2;
}
