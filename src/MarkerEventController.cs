/*
 * Empty MonoBehaviour; it declares no members, so attaching it adds no behavior.
 */
using Vuforia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RalveTor.CCTools;

public class MarkerEventController : MonoBehaviour
{

}
