// Stand-in for TDTK's AudioManager (customised with the game's music moments): a music source and a pool
// of sound sources on one kept object, with the music and effects volumes.
using UnityEngine;
using System.Collections.Generic;

public static class AudioManager {
	public static string currentMusic=string.Empty;	// "Menu", "Win", "Loose", "Fight", "Wave", or empty when stopped
	static float sfxVolume=1, musicVolume=1;
	static GameObject root;
	static AudioSource musicSource;
	static List<AudioObject> sources=new List<AudioObject>();

	static void Init(){
		if(root!=null) return;
		root=new GameObject("AudioManager");
		Object.DontDestroyOnLoad(root);
		musicSource=root.AddComponent<AudioSource>();
		musicSource.loop=true;
		sources.Clear();
	}

	// Plays the music registered as the resource "Music/<name>" (none: the moment is only noted).
	static void Music(string name){
		Init();
		currentMusic=name;
		musicSource.Stop();
		musicSource.clip=Resources.Load("Music/"+name) as AudioClip;
		musicSource.volume=musicVolume;
		musicSource.Play();
	}

	public static void PlayMusic(){ Music("Menu"); }
	public static void PlayMusicWin(){ Music("Win"); }
	public static void PlayMusicLoose(){ Music("Loose"); }
	public static void PlayMusicFight(){ Music("Fight"); }
	public static void PlayMusicWave(){ Music("Wave"); }
	public static void StopMusic(){
		currentMusic=string.Empty;
		if(root!=null) musicSource.Stop();
	}

	static AudioObject GetSource(){
		Init();
		foreach(AudioObject ao in sources) if(!ao.inUse && !ao.source.isPlaying) return ao;
		GameObject obj=new GameObject("AudioSource");
		obj.transform.parent=root.transform;
		AudioObject newAo=new AudioObject(obj.AddComponent<AudioSource>(), obj.transform);
		sources.Add(newAo);
		return newAo;
	}

	public static void PlaySound(AudioClip clip){ PlaySound(clip, root!=null ? root.transform.position : Vector3.zero, 1); }

	public static void PlaySound(AudioClip clip, Vector3 pos, float minDistance){
		if(clip==null) return;
		AudioObject ao=GetSource();
		ao.thisT.position=pos;
		ao.source.loop=false;
		ao.source.volume=sfxVolume;
		ao.source.clip=clip;
		ao.source.Play();
	}

	// Returns the id to give StopLoopingSound.
	public static int PlayLoopingSound(AudioClip clip, Vector3 pos){
		AudioObject ao=GetSource();
		ao.inUse=true;
		ao.thisT.position=pos;
		ao.source.loop=true;
		ao.source.volume=sfxVolume;
		ao.source.clip=clip;
		ao.source.Play();
		return sources.IndexOf(ao);
	}

	public static void StopLoopingSound(int id){
		if(root==null || id<0 || id>=sources.Count) return;
		sources[id].source.Stop();
		sources[id].inUse=false;
	}

	public static void SetSFXVolume(float v){
		sfxVolume=v;
		foreach(AudioObject ao in sources) if(root!=null) ao.source.volume=v;
	}
	public static void SetMusicVolume(float v){
		musicVolume=v;
		if(root!=null) musicSource.volume=v;
	}
	public static float GetSFXVolume(){ return sfxVolume; }
	public static float GetMusicVolume(){ return musicVolume; }
}
