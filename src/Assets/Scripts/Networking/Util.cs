/*
 * Converts chat text to and from UTF-8 bytes so it can be sent through an RPC.
 */
using System.Text;
using UnityEngine;

public class Util : MonoBehaviour
{
    public static byte[] StringToBytes(string String)
    {
        return Encoding.UTF8.GetBytes(String);
    }

    public static string BytesToString(byte[] Bytes)
    {
        return Encoding.UTF8.GetString(Bytes);
    }
}
