/*
 * An empty component that declares no fields or methods and does nothing.
 */
using UnityEngine;

public class Localization : MonoBehaviour
{

}
