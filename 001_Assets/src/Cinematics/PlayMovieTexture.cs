using UnityEngine;
using Miviro.Commands;

public class PlayMovieTexture : MonoBehaviour 
{}
