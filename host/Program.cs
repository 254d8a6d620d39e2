// The host: the one short example that does Unity's part for Bakhtak City.
// Scenes are Unity data and are not written; it builds the start scenes with just the objects their scripts look up
// by Identity name, loads the boot scene, runs frames at 30 per second of game time and reads commands from stdin:
//   wait SECONDS   run frames for that much game time
//   tap NAME       press and release over the object with that Identity name (or object name)
//   key KEYCODE    press and release a key (Escape, A, D, LeftArrow, ...)
//   quit           stop
using System;
using System.Globalization;
using UnityEngine;

public static class StartScenes
{
    public const float Frame_Time = 1f / 30f;

    /// <summary>Registers the builders of the boot scene, the menus, Loading, Credits and of any level.</summary>
    public static void Register()
    {
        UnityHost.RegisterScene("Boot", () => new GameObject("RallatraConnect").AddComponent<RallatraConnect>());
        UnityHost.RegisterScene(Constants.Scene_Splash, BuildSplash);
        UnityHost.RegisterScene(Constants.Scene_Main_Menu, BuildMainMenu);
        UnityHost.RegisterScene(Constants.Scene_Loading, () => new GameObject("SceneLoader").AddComponent<SceneLoader>());
        UnityHost.RegisterScene(Constants.Scene_Credits, BuildCredits);
        LevelScene.Register();
    }

    public static GameObject MainCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        return camera;
    }

    /// <summary>An object registered under an Identity name.</summary>
    public static GameObject Named(string Name, Vector3 Position, Transform Parent = null)
    {
        GameObject go = new GameObject(Name);
        go.transform.parent = Parent;
        go.transform.position = Position;
        go.AddComponent<Identity>().Name = Name;
        return go;
    }

    static Sprite[] Blanks(string Name, int Count)
    {
        Sprite[] sprites = new Sprite[Count];
        for (int i = 0; i < Count; i++)
        {
            sprites[i] = Resources.Load<Sprite>("Textures/" + Name + i);
        }
        return sprites;
    }

    static void BuildSplash()
    {
        MainCamera();
        new GameObject("SplashScreen").AddComponent<SplashScreen>();
        GameObject logo = Named("LogoManager", Vector3.zero);
        SpriteRenderer logoRenderer = logo.AddComponent<SpriteRenderer>();
        logoRenderer.enabled = false;
        LogoManager logoManager = logo.AddComponent<LogoManager>();
        logoManager.sprites = Blanks("Splash/Logo", 3);
        logoRenderer.sprite = logoManager.sprites[0];
        logoManager.FrameTime = 2;
        logoManager.enabled = false;
        Named("FirstTimeText", new Vector3(0.5f, 0.5f, 0)).AddComponent<GUIText>();
    }

    static void BuildMainMenu()
    {
        MainCamera();
        Named("Background", new Vector3(0, 0, 5)).AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/Menu/Background");
        Named("Logo", Vector3.zero);
        Transform buttons = Named("Button", Vector3.zero).transform;
        string[] names = { "NewGameButton", "ContinueButton", "CreditsButton", "QuitButton", "SoundButton", "DialogButton" };
        for (int i = 0; i < names.Length; i++)
        {
            GameObject button = Named(names[i], new Vector3(2 + 2 * (i / 4), 1 + 1.5f * (i % 4), 0), buttons);
            button.AddComponent<BoxCollider>();
            if (i >= 4)
            {
                button.AddComponent<SpriteRenderer>();
                button.AddComponent<MenuButton>().sprites = Blanks("Menu/" + names[i], 2);
            }
        }
        new GameObject("MainMenu").AddComponent<MainMenu>();
    }

    static void BuildCredits()
    {
        MainCamera();
        GameObject logo = Named("CreditLogo", Vector3.zero);
        logo.AddComponent<SpriteRenderer>();
        logo.AddComponent<CreditLogoManager>().sprites = Blanks("Credits/Logo", 1);
        GameObject credit = Named("CreditManager", new Vector3(0.5f, 0, 0));
        credit.AddComponent<GUIText>();
        credit.AddComponent<Credit>().enabled = false;
    }

    static string scene = string.Empty;

    /// <summary>One frame; prints the scene when a new one has loaded.</summary>
    public static void Frame()
    {
        UnityHost.Step(Frame_Time);
        ShowScene();
    }

    public static void ShowScene()
    {
        if (scene != Application.loadedLevelName)
        {
            scene = Application.loadedLevelName;
            System.Console.WriteLine("== scene " + scene);
        }
    }

    /// <summary>Press and release over the object with that Identity name, one frame each.</summary>
    public static bool Tap(string Name)
    {
        GameObject target = Identity.GetObject(Name, true) ?? GameObject.Find(Name);
        if (target == null || Camera.main == null)
        {
            return false;
        }
        Vector3 world = target.collider != null ? target.collider.bounds.center : target.transform.position;
        Vector2 screen = Camera.main.WorldToScreenPoint(world);
        UnityHost.SetPointer(screen, true);
        Frame();
        UnityHost.SetPointer(screen, false);
        Frame();
        return true;
    }

    /// <summary>Press and release a key, one frame each.</summary>
    public static void Key(KeyCode Key)
    {
        UnityHost.SetKey(Key, true);
        Frame();
        UnityHost.SetKey(Key, false);
        Frame();
    }

    /// <summary>Runs frames for that much game time.</summary>
    public static void Wait(float Seconds)
    {
        for (float t = 0; t < Seconds && !UnityHost.QuitRequested; t += Frame_Time)
        {
            Frame();
        }
    }
}

static class Program
{
    static void Main()
    {
        StartScenes.Register();
        UnityHost.LoadScene("Boot");
        string line;
        while (!UnityHost.QuitRequested)
        {
            StartScenes.ShowScene();
            System.Console.Write("> ");
            if ((line = System.Console.ReadLine()) == null)
            {
                break;
            }
            string[] words = line.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            string argument = words.Length > 1 ? words[1] : string.Empty;
            switch (words[0])
            {
                case "wait":
                    float seconds;
                    StartScenes.Wait(float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) ? seconds : 1);
                    break;
                case "tap":
                    if (!StartScenes.Tap(argument)) System.Console.WriteLine("no object named " + argument);
                    break;
                case "key":
                    KeyCode key;
                    if (Enum.TryParse(argument, true, out key)) StartScenes.Key(key);
                    else System.Console.WriteLine("no key " + argument);
                    break;
                case "quit":
                    return;
                default:
                    System.Console.WriteLine("commands: wait SECONDS, tap NAME, key KEYCODE, quit");
                    break;
            }
        }
        if (UnityHost.QuitRequested)
        {
            System.Console.WriteLine("== the game quit");
        }
    }
}
