/*
 * Registers this object's AudioSource in AudioManager's effect list when enabled, so it takes the
 * effect volume and later volume changes, and removes it when destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioSourceTag : MonoBehaviour
{
	private void OnEnable()
	{
        AudioSource audio = gameObject.GetComponent<AudioSource>();
        if (audio != null && !AudioManager.GetInstance.soundEffectList.Contains(audio))
        {
            audio.volume = AudioManager.GetInstance.m_soundEffectVolume;
            AudioManager.GetInstance.soundEffectList.Add(audio);
        }
    }

	private void OnDestroy()
	{
        AudioSource audio = gameObject.GetComponent<AudioSource>();
        // The manager may already be gone during scene teardown, hence the null check.
        if (audio != null && AudioManager.GetInstance != null)
        {
            AudioManager.GetInstance.soundEffectList.Remove(audio);
        }
    }

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
