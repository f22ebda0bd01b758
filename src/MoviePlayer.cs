/*
 * Plays the movie texture of this object's material from Start and stops it when disabled.
 */
using UnityEngine;

public class MoviePlayer : MonoBehaviour
{
    private MovieTexture _movie;

	private void Awake()
	{
	    _movie = (MovieTexture)GetComponent<Renderer>().material.mainTexture;
	}

    private void Start()
    {
        _movie.Play();
    }

    private void OnDisable()
    {
        _movie.Stop();
    }
}
