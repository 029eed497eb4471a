using System.Text;
using UnityEngine;

public class Util : MonoBehaviour
{
    public static byte[] StringToBytes(string String)
    {
        return Encoding.ASCII.GetBytes(String);
    }

    public static string BytesToString(byte[] Bytes)
    {
        return Encoding.ASCII.GetString(Bytes);
    }
}
