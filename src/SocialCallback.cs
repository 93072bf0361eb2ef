/*
 * Declares an empty MonoBehaviour with no fields, messages or behaviour of its own.
 */
using UnityEngine;

public class SocialCallback : MonoBehaviour
{
}
