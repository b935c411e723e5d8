/*
 * Shows the end-of-round screen chosen by SystemMain's PostGameState. It hides the tagged group,
 * reveals the matching sprite and fills the title and instruction texts. After 5 seconds the
 * instructions appear, and holding the left mouse button reloads the Game scene.
 */
using UnityEngine;

public class PostGame : MonoBehaviour {
	public enum ePostGameState {
		PGSNull,
		PGSBoyDead,
		PGSNoLove,
		PGSLove,
	}

	float m_time = 0;

	public AudioCue m_music;

	void Start() {
		SetRenderByTag("PGSHideGroup", false);

		SystemAudio.PlayMusic(m_music);

		string title = string.Empty;
		string instructions = string.Empty;
		// PGSNull or any other value reveals no sprite and leaves both texts empty.
		switch( SystemMain.Get.PostGameState ) {
		case ePostGameState.PGSBoyDead:
			GameObject.Find("SpriteDeadBoy").renderer.enabled = true;
			title = "Boy Dead";
			instructions = "Click to acquire fresh boy";
			break;

		case ePostGameState.PGSNoLove:
			GameObject.Find("SpriteNoLove").renderer.enabled = true;
			title = "Boy's Love Lost";
			instructions = "Click to reattempt wooing";
			break;

		case ePostGameState.PGSLove:
			GameObject.Find("SpriteLove").renderer.enabled = true;
			title = "Boy Loves You!!";
			instructions = "Click to Love Again";
			break;

		default:
			break;
		}

		GameObject.Find("TextTitle").GetComponent<TextMesh>().text = title;
		GameObject.Find("TextInstructions").GetComponent<TextMesh>().text = instructions;
	}

	void Update() {
		m_time += Time.deltaTime;

		if (m_time > 5.0f) {
			GameObject.Find("TextInstructions").renderer.enabled = true;
			if (Input.GetMouseButton(0)) {
				Application.LoadLevel("Game");
			}
		}
	}

	void SetRenderByTag(string menuTag, bool render) {
		GameObject[] menus = GameObject.FindGameObjectsWithTag(menuTag);
		foreach (GameObject menu in menus) {
			menu.renderer.enabled = render;
		}
	}
}
