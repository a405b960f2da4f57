/*
 * Declares an empty Unity component class that holds no fields and defines no behaviour.
 */
using UnityEngine;

public class Subtitle : MonoBehaviour
{
}
