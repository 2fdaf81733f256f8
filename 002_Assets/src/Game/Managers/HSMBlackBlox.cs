/*
 * Marker component; binding collects no state behaviours or slaves from its transform.
 */
using UnityEngine;

public class HSMBlackBlox : MonoBehaviour
{
}
