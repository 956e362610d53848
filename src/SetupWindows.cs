/*
 * Copies the AudioManager's current music and sound-effect volumes onto two sliders each time the
 * panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetupWindows : MonoBehaviour
{
	public Slider backGroundSlider;
	public Slider soundEffectSlider;

	void Start()
	{

	}
	void OnEnable()
	{
		backGroundSlider.value = AudioManager.GetInstance.m_backGroundVolume;
		soundEffectSlider.value = AudioManager.GetInstance.m_soundEffectVolume;
	}
	void Update()
	{
		
	}
}
