/*
 * Pressing F1 shows or hides every GameObject in debugOptions, and they all start hidden when the
 * component starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class HideDebugButtons : MonoBehaviour
{
    bool showobjects = false;
    public List<GameObject> debugOptions = new List<GameObject>();
    
    void Start()
    {
        ShowObjects(false);
    }
    
    void Update()
    {
        
        if(Input.GetKeyDown(KeyCode.F1)){
            print("asd");
            ShowObjects(!showobjects);
        }
    }
    
    void ShowObjects(bool v){
        showobjects = v;
        foreach(GameObject g in debugOptions){
            g.SetActive(showobjects);
        }
    }
}
