using UnityEngine;

/// <summary>
/// Referenced by the Portal scripts; none of its members is called, so it holds none.
/// </summary>
public class Backend_Client_EncryptText : MonoBehaviour
{
}
