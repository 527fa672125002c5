/*
 * Builds the on-screen leaderboard. On start and on each sort-button press, it clears the current
 * texts, shows a loading message and asks LeaderboardHandler for entries of the chosen type.
 * Update polls the handler's static flags. Once entries have loaded, it starts a coroutine that
 * lays out a header row and then one row per entry, one frame apart. Each row is a set of
 * HighscoreText objects spawned by Text at column offsets measured in units of 64 canvas-scaled
 * pixels, followed by gear icons and a boss icon. Load failures and empty lists replace the rows
 * with a centered message.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class HighscoreMenu : MonoBehaviour
{
    public Button sortSwitchButton;

    public GameObject highscoreTextPrefab;

    Canvas canvas;
    LeaderboardHandler lb;

    LeaderboardHandler.HighscoreType highscoretype;

    List<HighscoreText> texts = new List<HighscoreText>();
    /// <summary>
    /// Set once the downloaded entries have been laid out, so the coroutine starts only once per
    /// request; ChangeLeaderboard clears it so that the next download is drawn.
    /// </summary>
    bool generatedTexts = false;
    /// <summary>
    /// Shared by the error and no-entries checks, so only one of those messages is shown per
    /// request; ChangeLeaderboard resets it.
    /// </summary>
    bool cantload = false;

    /// <summary>
    /// Horizontally centered, 128 canvas-scaled pixels below the top of the screen.
    /// </summary>
    Vector2 messagePos { get { return new Vector2(Screen.width * 0.5f, Screen.height + canvas.scaleFactor * -128); } }

    void Start()
    {
        LevelSettings.RandomTileSet();
        canvas = FindObjectOfType<Canvas>();

        lb = GetComponent<LeaderboardHandler>();

        highscoretype = LeaderboardHandler.HighscoreType.global;

        // This replaces the global value set just above, so the first list shown is the one around
        // the user.
        ChangeLeaderboard(LeaderboardHandler.HighscoreType.arounduser);

        if(sortSwitchButton!=null){
            sortSwitchButton.onPressed.AddListener(SwitchSortMode);
        }
    }

    void Update()
    {
        if(PlayerControls.PauseOnDown())
            GameControls.god.LoadMainMenu("Menu");

        if(LeaderboardHandler.CANTLOADENTRIES && !cantload){
            cantload = true;
            DeleteTexts();
            Text(messagePos,0,Language.Get("something wrong"),true,false,false);
        }

        if(!generatedTexts){
            if(LeaderboardHandler.HASLOADEDENTRIES){
                generatedTexts = true;
                // Rows start at 45% of the screen width and 64 scaled pixels below the top.
                Vector2 startPos = new Vector2(Screen.width*0.45f,Screen.height + canvas.scaleFactor * -64f);
                StartCoroutine(GenerateEntries(LeaderboardHandler.LEADERBOARDENTRIES,startPos));
            }
        }
        if(LeaderboardHandler.NOENTRIES && !cantload){
            cantload = true;
            Text(messagePos,0,Language.Get("no entries"),true,false,false);
        }
    }

    /// <summary>
    /// Lays out the header and a single entry filled with fixed sample values, using the same Row,
    /// Gear and BossIcon calls as GenerateEntries.
    /// </summary>
    IEnumerator OneEntry(Vector2 pos){
        DeleteTexts();

        yield return new WaitForEndOfFrame();

        Row(pos,"#",Language.Get("name"),Language.Get("score"),Language.Get("time"),"continueskull",string.Empty,false,true);

        pos.y += canvas.scaleFactor*-64;
        yield return new WaitForEndOfFrame();

        LeaderboardEntry l = new LeaderboardEntry();
        l.retries = 69;
        l.score = 666;
        l.time = 1337;
        l.myScore = true;
        l.rank = 1337;
        l.name = "cool boy 1992";
        l.levelindex = 550;
        l.usedHeads[1] = 3;
        l.usedHeads[0] = 0;
        l.usedHeads[2] = 5;
        l.usedGuns[0] = 1;
        l.usedBackpacks[0] = 0;
        l.usedBackpacks[1] = 1;

        float offset = Row(pos,string.Empty+l.rank,l.name,string.Empty+l.score,GameControls.FormatTime(l.time),string.Empty+l.retries,string.Empty,l.myScore);
        offset = Gear(pos,offset,l.usedHeads,l.usedGuns,l.usedBackpacks,l.levelindex,l.myScore);
        BossIcon(pos,offset,l.levelindex,l.myScore);

        pos.y += canvas.scaleFactor*-38;

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Adds the header and then one row per frame. The header is followed by a 64-pixel step and
    /// each entry by a 38-pixel step, both scaled by the canvas. The loop stops as soon as the
    /// handler reports no entries or a load failure, so a partly built list can remain on screen.
    /// </summary>
    IEnumerator GenerateEntries(List<LeaderboardEntry> entries, Vector2 startPos){

        DeleteTexts();

        yield return new WaitForEndOfFrame();

        Vector2 pos = startPos;

        Row(pos,"#",Language.Get("name"),Language.Get("score"),Language.Get("time"),"continueskull",string.Empty,false,true);

        pos.y += canvas.scaleFactor*-64;
        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();
        
        foreach(LeaderboardEntry l in entries){
            if(!(LeaderboardHandler.NOENTRIES || LeaderboardHandler.CANTLOADENTRIES)){
                float offset = Row(pos,string.Empty+l.rank,l.name,string.Empty+l.score,GameControls.FormatTime(l.time),string.Empty+l.retries,string.Empty,l.myScore);
                offset = Gear(pos,offset,l.usedHeads,l.usedGuns,l.usedBackpacks,l.levelindex,l.myScore);
                BossIcon(pos,offset,l.levelindex,l.myScore);
                pos.y += canvas.scaleFactor*-38;
                yield return new WaitForEndOfFrame();
            } else{
                break;
            }
        }
    }

    /// <summary>
    /// Marks each text as removing, so it shrinks away and destroys itself in HighscoreText.Update.
    /// The list is then replaced, so later rows are tracked apart from the dying ones.
    /// </summary>
    void DeleteTexts(){
        foreach(HighscoreText ht in texts){
            ht.removing = true;
        }
        texts = new List<HighscoreText>();
    }

    void SwitchSortMode(){
        // The sort modes cycle as arounduser, friends, global, then back to arounduser.
        if(highscoretype == LeaderboardHandler.HighscoreType.arounduser)
            highscoretype = LeaderboardHandler.HighscoreType.friends;
        else if(highscoretype == LeaderboardHandler.HighscoreType.friends)
            highscoretype = LeaderboardHandler.HighscoreType.global;
        else if(highscoretype == LeaderboardHandler.HighscoreType.global)
            highscoretype = LeaderboardHandler.HighscoreType.arounduser;
        ChangeLeaderboard(highscoretype);
    }

    void ChangeLeaderboard(LeaderboardHandler.HighscoreType type){
        generatedTexts = false;
        highscoretype = type;
        DeleteTexts();

        Vector2 startPos = new Vector2(Screen.width*0.5f,Screen.height + canvas.scaleFactor * -64f);
        Text(startPos,0,Language.Get("loading"),true,false,false);

        LeaderboardHandler.DownloadLeaderboardEntries(highscoretype,true);
        // Resetting this lets the error or empty message for the new request be shown.
        cantload = false;

        string s = string.Empty;

        // Each type also picks its own tile set and the language key for the button label.
        if(highscoretype == LeaderboardHandler.HighscoreType.arounduser){
            s = "your score";
            LevelSettings.SetTileSet(LevelSettings.TileSet.Paint);
        }
        if(highscoretype == LeaderboardHandler.HighscoreType.friends){
            s = "friendlist";
            LevelSettings.SetTileSet(LevelSettings.TileSet.Cryst);
        }
        if(highscoretype == LeaderboardHandler.HighscoreType.global){
            s = "toplist";
            LevelSettings.SetTileSet(LevelSettings.TileSet.Bones);
        }

        if(sortSwitchButton!=null)
            sortSwitchButton.SetText(Language.Get("displaying") + " : " + Language.Get(s));
    }

    /// <summary>
    /// Columns step from -5: rank at -5, name at -4, score at 0, time at 1.5, retries at 3 and
    /// extra at 3.65. The returned 3.65 is where Gear starts placing icons.
    /// </summary>
    float Row(Vector2 pos,string rank, string name,string score, string time, string retries,string extra = "",bool myscore = false, bool toprow = false){

        float offset = -5;

        Text(pos,offset,rank,false,myscore,toprow);offset++;
        Text(pos,offset,name,false,myscore,toprow);offset+=4;
        Text(pos,offset,score,false,myscore,toprow);offset+=1.5f;
        Text(pos,offset,time,false,myscore,toprow);offset+=1.5f;
        Text(pos,offset,retries,false,myscore,toprow);offset+=0.65f;
        Text(pos,offset,extra,false,myscore,toprow);

        return offset;
    }

    /// <summary>
    /// Icons begin 0.25 past offset, and each icon that is actually drawn advances the next by 0.4.
    /// Slots holding 666 are skipped, and so are icons GearIcon refuses. A final 0.4 gap is added
    /// before returning. For example, two icons from offset 3.65 land at 3.9 and 4.3, and the
    /// method returns 5.1. Each array is read at indices 0 to 15.
    /// </summary>
    float Gear(Vector2 pos,float offset,int[] heads,int[] guns,int[] backpacks,int index, bool myscore = false){

        float a = 0.25f;
        float b = 0.4f;

        for(int i = 0; i<16; i++){
            if(heads[i] != 666){
                if(GearIcon(pos,offset+a,0,heads[i],myscore))
                    a += b;
            }
        }

        for(int i = 0; i<16; i++){
            if(guns[i] != 666){
                if(GearIcon(pos,offset+a,1,guns[i],myscore))
                    a += b;
            }
        }

        for(int i = 0; i<16; i++){
            if(backpacks[i] != 666){
                if(GearIcon(pos,offset+a,2,backpacks[i],myscore))
                    a += b;
            }
        }

        a += b;
        
        return offset + a;
    }

    /// <summary>
    /// Spawns the prefab under the canvas and scales it by the canvas scale factor. Offset is
    /// converted to pixels as offset × 64 × scaleFactor. Only non-header rows of the player's own
    /// score get saturation 0.7. Every text is added to texts so DeleteTexts can retire it.
    /// </summary>
    HighscoreText Text(Vector2 pos,float offset,string text,bool centered = false, bool myscore = false, bool toprow = false){
        
        GameObject o = Instantiate(highscoreTextPrefab) as GameObject;
        o.transform.SetParent(canvas.transform);
        o.transform.localScale *= canvas.scaleFactor;
        HighscoreText text2 = o.GetComponent<HighscoreText>();
        
        if(myscore)
            text2.MakeMyScore();

        text2.flicker.sat = (toprow||!myscore?0f:0.7f);

        pos += Vector2.right * offset * canvas.scaleFactor * 64;

        // This marker string draws a skull icon instead, and the cell keeps empty text.
        if(text == "continueskull"){
            ContinueSkull(pos);
            text = string.Empty;
        }

        text2.Setup(pos,text);
        if(toprow)
            text2.SetToprow();
        if(centered)
            text2.Center();

        texts.Add(text2);
        return text2;
    }

    /// <summary>
    /// The icon sits at column -0.4, just left of the name. A level index below 200 gives no icon;
    /// 200, 300, 400 and 500 and above select frames 0, 6, 12 and 18, so 550 gives frame 18.
    /// </summary>
    void BossIcon(Vector2 pos,float offset, int levelindex,bool myscore){

        HighscoreText anim = Text(pos,-0.4f,string.Empty);
        int sprite = 666;

        if(levelindex >= 200)
            sprite = 0;
        if(levelindex >= 300)
            sprite = 6;
        if(levelindex >= 400)
            sprite = 12;
        if(levelindex >= 500)
            sprite = 18;

        // The cell is created before the frame is known, so it is destroyed when no frame applies.
        if(sprite == 666)
            Destroy(anim.gameObject);
        else{
            anim.SetupAnimation("leaderboardicons",sprite,6,1f,true);
            if(myscore)
                anim.MakeMyScore();
        }
    }

    /// <summary>
    /// Returns whether an icon was drawn, so that Gear only advances past real icons. An image
    /// index of 0 returns before anything is created. Heads and backpacks read frames from the
    /// player sheet and guns from the weapons sheet; unmatched pairs are destroyed and return
    /// false.
    /// </summary>
    bool GearIcon(Vector2 pos,float offset,int typeindex,int imageindex,bool myscore){

        if(imageindex == 0)
            return false;

        HighscoreText anim = Text(pos,offset,string.Empty);

        string s = "player";
        int n = 666;

        if(typeindex == 0){
            if(imageindex == 0)
                n = 80;
            if(imageindex == 1)
                n = 110;
            if(imageindex == 2)
                n = 86;
            if(imageindex == 3)
                n = 116;
            if(imageindex == 4)
                n = 128;
            if(imageindex == 5)
                n = 98;
            if(imageindex == 6)
                n = 122;
        }
        if(typeindex == 1){
            s = "weapons";
            if(imageindex == 1)
                n = 0;
            if(imageindex == 2)
                n = 6;
            if(imageindex == 3)
                n = 12;
            if(imageindex == 4)
                n = 18;
            if(imageindex == 5)
                n = 24;
        }
        if(typeindex == 2){
            if(imageindex == 0)
                n = 154;
            if(imageindex == 1)
                n = 178;
            if(imageindex == 2)
                n = 160;
            if(imageindex == 3)
                n = 172;
            if(imageindex == 4)
                n = 184;
            if(imageindex == 5)
                n = 166;
        }
        if(n == 666){
            Destroy(anim.gameObject);
            return false;
        }

        anim.SetupAnimation(s,n,6,1f,true);
        if(myscore)
            anim.MakeMyScore();
        return true;
    }

    void ContinueSkull(Vector2 pos){
        
        HighscoreText anim = Text(pos + Vector2.right*0.25f,0f,string.Empty);
        // Unlike gear and boss icons, this icon is not flipped and is drawn at half scale.
        anim.SetupAnimation("continueskull",20,6,0.5f,false);
    }

}
