/*
 * Empty marker component that NavigationButton looks up among its parents.
 */
using UnityEngine;

public class NavigationWidget : MonoBehaviour
{
}
