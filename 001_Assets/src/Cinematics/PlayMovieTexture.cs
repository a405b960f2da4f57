/*
 * Declares an empty component with no fields, methods or Unity callbacks.
 */
using UnityEngine;

public class PlayMovieTexture : MonoBehaviour 
{}
