using System.Collections;
using UnityEngine;

public class NetworkRequestMask : MonoBehaviour {
    private float startTime;
    private GameObject panel;
    private IEnumerator timeOut;

    /// <summary>
    /// While the mask is up, the 3D button, skill camera or weapon preview of the current panel is
    /// switched off so it cannot be clicked or drawn over the mask; OnDisable switches back that
    /// panel's, not another one's that became current meanwhile.
    /// </summary>
    private void OnEnable() {
        panel = UIManager.currentPanel;
        if (panel != null) {
            if (panel.name.Equals("MainMenuPanel")) {
                panel.GetComponent<MainMenuUIManager>().Switch3DButton(false);
            } else if (panel.name.Equals("CharacterPanel")) {
                panel.GetComponent<CharacterUIManager>().SwitchSkillCamera(false);
            } else if (panel.name.Equals("WeaponPanel")) {
                panel.GetComponent<WeaponUIManager>().SwitchWeapon(false);
            }
        }

        timeOut = TimeOut();
        StartCoroutine(timeOut);
    }

    /// <summary>
    /// The mask destroys itself after 5 seconds, or at once when there is no network, so a request
    /// that never answers cannot leave the screen blocked.
    /// </summary>
    private IEnumerator TimeOut() {
        startTime = Time.time;

        while (true) {
            if (Time.time - startTime >= 5) {
                break;
            }

            if (Application.internetReachability == NetworkReachability.NotReachable) {
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }

    private void OnDisable() {
        if (panel != null) {
            if (panel.name.Equals("MainMenuPanel")) {
                panel.GetComponent<MainMenuUIManager>().Switch3DButton(true);
            } else if (panel.name.Equals("CharacterPanel")) {
                panel.GetComponent<CharacterUIManager>().SwitchSkillCamera(true);
            } else if (panel.name.Equals("WeaponPanel")) {
                panel.GetComponent<WeaponUIManager>().SwitchWeapon(true);
            }
        }
        // Stops the loop started in OnEnable; enabling again starts a new one.
        StopCoroutine(timeOut);
    }
}
