/*
 * Links a collider to its index label and a sort-changer flag.
 */
using UnityEngine;

public class PointCollider : MonoBehaviour
{
	public PointIndexText PointIndex;
	public bool IsSortChanger;
}
