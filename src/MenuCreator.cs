/*
 * In gameplay scenes, spawns the in-game menu and a logo. It parks the logo above the screen while
 * playing and brings it back while paused. The logo is deactivated once it is within 0.1 units of
 * its off-screen target, and reactivated on pause.
 */
using UnityEngine;

public class MenuCreator : MonoBehaviour {

    public GameObject inGameMenuPrefab;
    public GameObject gonnerLogo;
    private LogoContainer logo;

    public bool createInGameMenu = true;

	void Start () {
        if (createInGameMenu) {
            Instantiate(inGameMenuPrefab);
            logo = Instantiate(gonnerLogo).GetComponent<LogoContainer>();
        }
	}

    private void Update() {
        if (createInGameMenu) {
            if (!GameControls.PAUSED) {
                logo.y = 1.5f;

                if (logo.dist < 0.1f) {
                    logo.gameObject.SetActive(false);
                }
            } else {
                // An inactive logo runs no Update. Here, SetScale turns it back on, and
                // SetPosition snaps its x before y starts easing down.
                if (!logo.gameObject.activeInHierarchy) {
                    logo.SetScale(1);
                    logo.SetPosition(true);
                }

                logo.y = 0.75f;
            }
        }
    }
}
