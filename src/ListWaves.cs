/*
 * Holds the wave definitions as an array assigned in the inspector.
 */
using UnityEngine;

public class ListWaves : MonoBehaviour
{
  public Wave[] Waves;
}
