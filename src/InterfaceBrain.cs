/*
 * Tracks whether this UI panel is hidden by following the hide and show events of the parent menu
 * brain. When alphaHiding is set, it also fades the CanvasGroup fully in or out. Other scripts
 * read the Hidden flag to animate themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InterfaceBrain : MonoBehaviour {

    private MenuMainBrain menu;
    public bool hideOnStart;

    private bool hidden;
    public bool Hidden {  get { return hidden; } }

    private CanvasGroup group;
    public bool alphaHiding;

	private void Start () {
        menu = GetComponentInParent<MenuMainBrain>();
        group = GetComponent<CanvasGroup>();

        // The handlers are never removed, so the parent menu must not outlive this component's
        // usefulness.
        menu.OnHide += Hide;
        menu.OnShow += Show;

        // Hides 0.5 seconds after start rather than at once. WaitForSeconds counts scaled time.
        if (hideOnStart) { StartCoroutine("DelayHide"); }
	}

    private void Hide() {
        hidden = true;
        // The CanvasGroup is fetched in Start, so Hide and Show assume Start has already run.
        if (alphaHiding) { group.alpha = 0; }
    }
    private void Show() {
        hidden = false;
        if (alphaHiding) { group.alpha = 1; }
    }

    private IEnumerator DelayHide() {
        yield return new WaitForSeconds(0.5f);
        Hide();
    }
}
