/*
 * Plays random clips from musics back to back unless the Mute pref is nonzero. Each PlayNextSong
 * starts a clip and reschedules itself after that clip's length.
 */
using System;
	using UnityEngine;
	using UnityEngine.Advertisements;
using UnityEngine.UI;
	using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour {
	
		public static MusicManager instance = null;
		public AudioClip[] musics;
		AudioSource myAudio;

		public void Start(){
		myAudio = GetComponent<AudioSource>();
		if(PlayerPrefs.GetInt("Mute") == 0){
			PlayNextSong();
		}
	}

	void PlayNextSong(){
		myAudio.clip = musics[UnityEngine.Random.Range(0, musics.Length)];
		myAudio.Play();
		Invoke ("PlayNextSong" , myAudio.clip.length);
	}
	

}
