/*
 * Starts a scene in stages. Start shows only the TitleView child of the Canvas (skipped in the
 * Editor scene); 0.05 s later Main starts, and 0.05 s after that SoundController wakes and this
 * object destroys itself. Escape quits the application only while this object exists.
 */
using Assets.Scripts.Controllers;
using Gamelogic;
using UnityEngine;

public class EntryPoint : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        InitViews();

        // Invoke defers by name, so the method names passed here must match the methods below.
        Invoke("LoadBundles", .05f);
    }

    void LoadBundles()
    {
        // This is scheduled before Main.ManualStart, but because Invoke delays it, sound wakes
        // only after Main has started.
        Invoke("LoadBundlesStage2", .05f);
        Singleton<Main>.Instance.ManualStart();
    }

    static void InitViews()
    {
        bool isEditor = Application.loadedLevelName.Equals("Editor");

        if(isEditor) return;

        var canvas = GameObject.Find("Canvas");
        // Every Canvas child except TitleView is deactivated, so the game opens on the title
        // screen whatever state the scene was saved in.
        for(int i = 0;  i < canvas.transform.childCount; i++)
        {
            var child = canvas.transform.GetChild(i);
            child.gameObject.SetActive(child.name == "TitleView");
        }
    }

    void LoadBundlesStage2()
    {
        Singleton<SoundController>.Instance.ManualAwake();
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
