/*
 * MonoBehaviour with only an empty constructor and no members.
 */
using UnityEngine;

public class AmazonGameCircle : MonoBehaviour
{
    public AmazonGameCircle()
    {
    }
}
