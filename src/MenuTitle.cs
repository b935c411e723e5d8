/*
 * Plays the title sequence as a timed state machine: the splash shows for 5 seconds, then the
 * quote with its audio for 13 seconds, then the title screen, where holding the left mouse button
 * loads the Game scene. Each screen is shown or hidden by toggling the renderers of every object
 * with its tag.
 */
using UnityEngine;

public class MenuTitle : MonoBehaviour {
	enum eMenuState {
		MSSplash,
		MSQuote,
		MSTitle,
	}

	eMenuState m_menuState = eMenuState.MSSplash;
	/// <summary>
	/// Reset at each state change, so it measures only the time spent in the current state.
	/// </summary>
	float m_time = 0;

	public AudioCue m_music;

	void Start() {
		GameObject.Find("Camera").camera.backgroundColor = Color.black;
		SetRenderByTag("QuoteScreen", false);
		SetRenderByTag("TitleScreen", false);

		SystemAudio.PlayMusic(m_music);
	}
	
	void Update() {
		m_time += Time.deltaTime;

		switch (m_menuState) {
		case eMenuState.MSSplash:
			if (m_time > 5.0f) {
				m_time = 0;
				m_menuState = eMenuState.MSQuote;
				SetRenderByTag("SplashScreen", false);
				SetRenderByTag("QuoteScreen", true);
				GameObject.Find("MolyQuote").audio.Play();
			}
			break;

		case eMenuState.MSQuote:
			if (m_time > 13.0f) {
				m_time = 0;
				m_menuState = eMenuState.MSTitle;
				SetRenderByTag("QuoteScreen", false);
				SetRenderByTag("TitleScreen", true);
			}
			break;

		case eMenuState.MSTitle:
			if (Input.GetMouseButton(0)) {
				Application.LoadLevel("Game");
			}
			break;
		default:
			break;
		}
	}

	void SetRenderByTag(string menuTag, bool render) {
		GameObject[] menus = GameObject.FindGameObjectsWithTag(menuTag);
		foreach (GameObject menu in menus) {
			menu.renderer.enabled = render;
		}
	}
}
