using UnityEngine;

public class GjVolumeToggler : MonoBehaviour
{
	public static float volume = 1.0f;

    private bool m_started = false;

	void OnEnable()
	{
		// store out the volume from playerprefs
		volume = PlayerPrefs.GetFloat("Volume", 1.0f);

		GjDebug.Log("Volume from PlayerPrefs: " + volume, null);

		// apply this volume
		AudioListener.volume = volume;
	}

    void Update()
    {
        if (!m_started)
        {
            m_started = true;

            bool on = (volume > 0.2f);
            GetComponent<UIToggle>().value = on;
        }
    }

	public void OnValueChange()
	{
        if (!m_started)
        {
            return;
        }

		Set(UIToggle.current.value);
	}
	
	private void Set(bool state)
	{
		// set volume
		volume = state ? 1.0f : 0f;
		
		// store out the volume
		PlayerPrefs.SetFloat("Volume", volume);
		
		// set volume  
		AudioListener.volume = volume;
	}
}
