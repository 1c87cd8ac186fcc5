/*
 * Only holds the array of traffic cars, which Scene.Build fills with two.
 */
using UnityEngine;
using System.Collections;

public class TrafficController : MonoBehaviour {

	public GameObject[] AiCars;
}
