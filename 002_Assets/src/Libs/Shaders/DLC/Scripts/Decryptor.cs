/*
 * Component holding a serialized size value and a byte-array hash.
 */
using UnityEngine;

public class Decryptor : MonoBehaviour
{
	
	public int Size;
	public byte[] Hash;

}
