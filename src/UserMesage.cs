/*
 * An empty MonoBehaviour with no fields and no methods of its own.
 */
using UnityEngine;

public class UserMesage : MonoBehaviour
{
}
