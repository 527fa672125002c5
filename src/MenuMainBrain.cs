/*
 * Singleton controller for a tree of SubMenuBrain panels. It shows the current panel while the
 * game is paused and hides them all otherwise. Start gathers the child panels and treats the first
 * one as the root. Update keeps showMenus in step with GameControls.PAUSED and maps the "Back"
 * button to GoBack. SetCurrent and GoBack move through the tree by depthindex, playing a back or
 * select sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using Rewired.Demos;
using UnityEngine.EventSystems;

public class MenuMainBrain : MonoBehaviour
{
	public static MenuMainBrain stat_menu;

	[Header("Controllers: ")]
	public bool showMenus = false;

	public List<SubMenuBrain> submenus;

	private SubMenuBrain currentsubmenu;

	private SFX sfx;

    [Header("MenuColors: ")]
    public Color clr_normalcolor = Color.red;

    [Header("MenuColors: ")]
    public Color clr_highlighted = Color.green;

    [Header("MenuColors: ")]
    public Color clr_pressed = Color.blue;

    [Header("MenuColors: ")]
    public Color clr_disabled = Color.white;

    public delegate void MenuEvents();
	public event MenuEvents OnShow;
	public event MenuEvents OnHide;

	public SubMenuBrain CurrentSubMenu => currentsubmenu;

    // Use this for initialization
    void Start()
    {
		// Published statically, and an SFX player is added to the GameControls object for the
		// navigation sounds.
		stat_menu = this;
		sfx = GameControls.god.gameObject.AddComponent<SFX>();
		submenus = new List<SubMenuBrain>();
		var menus = gameObject.GetComponentsInChildren<SubMenuBrain>();
		foreach (var m in menus) {
			submenus.Add(m);
		}
		// GetComponentsInChildren lists this object's own panel first if it has one, then children
		// in hierarchy order; at least one panel is required.
		currentsubmenu = submenus[0];
        ShowMenus(showMenus);
    }

    // Update is called once per frame
    void Update()
    {
        // Reacts only when pause state and visibility disagree, so showing and hiding run once per
        // change.
        if (showMenus != GameControls.PAUSED)
        {
			ShowMenus(GameControls.PAUSED);
        }
		
		if (Input.GetButtonDown("Back")) {
			GoBack();
		}
    }

	void ShowCurrentMenu() {
		for (int i = 0; i < submenus.Count; i++) {
			submenus[i].SetActive(false);
			// Every panel is deactivated, and those at or below the current depth are hidden.
			// Shallower panels keep their hidden state, so parents can stay visible behind a
			// child.
			if (submenus[i].depthindex >= currentsubmenu.depthindex) {
				submenus[i].SetHidden(true);
			}
		}
		currentsubmenu.SetActive(true);
		currentsubmenu.SetHidden(false);
		// Focuses the first item for EventSystem navigation, so each shown panel needs at least
		// one item.
		EventSystem.current.SetSelectedGameObject(currentsubmenu.MENUITEMS[0].gameObject);
	}

	void HideAll() {
		OnHide?.Invoke();
		// Resets to the root so the menu reopens at the top.
		currentsubmenu = submenus[0];
		for (int i = 0; i < submenus.Count; i++) {
			submenus[i].SetActive(false);
			submenus[i].SetHidden(true);
		}
	}

    void ShowMenus(bool show)
    {
        showMenus = show;
        if (show)
        {
			OnShow?.Invoke();
			ShowCurrentMenu();
        }
		else {
			HideAll();
		}
    }

	public void SetCurrent(SubMenuBrain submenu) {
        if(submenu != currentsubmenu) {
            // Moving to an equal or shallower depth plays the back sound, and moving deeper plays
            // the select sound; no sound plays when the target is already current.
            if(submenu.depthindex <= currentsubmenu.depthindex){
                sfx.PLAYDETACHED("ui_go_back", 1f, 1f, false);
            }
            else {
                sfx.PLAYDETACHED("ui_select", 1f, 1f, false);
            }
        }
		currentsubmenu = submenu;
		ShowCurrentMenu();
	}
	public void GoBack() {
		if (currentsubmenu.parent != null) {
			SetCurrent(currentsubmenu.parent);
		}
		else {
			// At the root, back hides everything; if the game is still paused, the next Update
			// sees the mismatch and shows the root again.
			ShowMenus(false);
		}
	}
}
