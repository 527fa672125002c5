/*
 * Moves the logo with W, A, S and D using a smoothed velocity. Every letter eases back to full
 * scale each frame. H recentres the logo, and F and G shrink one group of letters to zero so they
 * regrow.
 */
using UnityEngine;

public class MovableLogo : MonoBehaviour
{
    Vector2 vel;
    RectTransform rect;
    MenuLogoLetter[] letters;
    // Start is called before the first frame update
    void Start()
    {
        rect = GetComponent<RectTransform>();
        letters = GetComponentsInChildren<MenuLogoLetter>();
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 dir = new Vector2();
        if (Input.GetKey("w"))
        {
            dir.y += 1f;
        }
        if (Input.GetKey("a"))
        {
            dir.x -= 1f;
        }
        if (Input.GetKey("s"))
        {
            dir.y -= 1f;
        }
        if (Input.GetKey("d"))
        {
            dir.x += 1f;
        }

        // Velocity eases toward 64 units per second on each pressed axis, covering 6 × deltaTime
        // of the gap each frame.
        vel = Vector2.Lerp(vel, dir*64f, 6f*Time.deltaTime);
        rect.anchoredPosition += vel* Time.deltaTime;
        for (int i = 0; i < letters.Length; i++)
        {
            letters[i].rect.localScale = Vector3.Lerp(letters[i].rect.localScale, Vector3.one, 6f * Time.deltaTime);
        }
        if (Input.GetKeyDown("h"))
        {
            // Horizontally centred and one third of the screen height up.
            rect.anchoredPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.3333f);
        }
        if (Input.GetKeyDown("h"))
        {
            rect.anchoredPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.3333f);
        }

        if (Input.GetKey("f"))
        {
            Respawn(true);
        }
        if (Input.GetKey("g"))
        {
            Respawn(false);
        }
    }

    void Respawn(bool skull)
    {
        for (int i = 0; i < letters.Length; i++)
        {
            MenuLogoLetter m = letters[i];
            // F collapses the letters whose letter flag is true, and G collapses the rest.
            if (skull == m.letter)
            {
                m.rect.localScale = Vector2.zero;
                m.rect.localScale = Vector2.zero;
            }
        }
    }
}
