/*
 * Recreates the objects the game's scripts expect to find, without loading a Unity scene. It
 * starts the engine scene, points the data paths, and sets a few static fields back to null. It
 * then adds the camera, entry point, Main with a cell prefab and board root, sound, analytics and
 * effects. A Canvas gets one child per view type, carrying bindings derived from the views' static
 * ViewItem fields. EasyBinding is added only after every binding exists, and the Views handlers
 * are created last.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.MeldeFen.Common.Utils;
using Assets.Scripts;
using Assets.Scripts.Ads;
using Assets.Scripts.Analytics;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Platform;
using Assets.Scripts.Domain;
using Assets.Scripts.View;
using Assets.TK2DEasyBinding.Bindings;
using Assets.TK2DEasyBinding.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds in code the scene objects that the game's scripts look up, as the Unity scenes
    /// "Main" (the game) and "Editor" (the level editor) would hold them.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// The order of the Canvas children, which is also the order in which show lists the views.
        /// </summary>
        public static readonly Type[] ViewTypes =
            { typeof(TitleView), typeof(LevelsView), typeof(BoardView), typeof(PauseView), typeof(ShopView), typeof(RateUsView), typeof(WinView) };

        /// <summary>
        /// Each name becomes an empty AudioClip carrying only that name.
        /// </summary>
        public static readonly string[] ClipNames = { "click", "button_click", "cat_super", "wood_click", "Danoizz_MorningAgain" };

        public static void Build(string name, string dataPath, string persistentDataPath)
        {
            bool isEditor = name == "Editor";
            Engine.StartScene(name, isEditor: isEditor);
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            // Statics that a fresh process would start with.
            SetStatic(typeof(Platf), "_inst");
            SetStatic(typeof(AdMob), "bannerView");
            SetStatic(typeof(AdMob), "interstitial");
            UnityUIOnClickBinding.onClickOptional = null;

            var camera = new GameObject("Camera");
            camera.AddComponent<Camera>();
            var tk2d = camera.AddComponent<tk2dCamera>();
            tk2d.nativeResolutionWidth = 1080;
            tk2d.nativeResolutionHeight = 1920;

            new GameObject("EntryPoint").AddComponent<EntryPoint>();
            // Before Main, so the palette that a double-click opens waits for the next click.
            if (isEditor)
                new GameObject("ConstructorGrid").AddComponent<ConstructorGrid>();
            // Main and SoundController read their fields only in ManualStart / ManualAwake.
            var main = new GameObject("Main").AddComponent<Main>();
            // Set right after AddComponent, before any frame runs, so they are in place when Main
            // reads them.
            main.cellPrefab = CellPrefab().transform;
            main.root = new GameObject("Board");
            var sound = new GameObject("SoundController").AddComponent<SoundController>();
            sound.clips = ClipNames.Select(clip => new AudioClip { name = clip }).ToArray();
            var analytics = new GameObject("Analytics");
            var googleAnalytics = analytics.AddComponent<GoogleAnalyticsV3>();
            analytics.AddComponent<AnalyticsInst>().googleAnalytics = googleAnalytics;
            Effects();

            // If the LevelItem type is not found, ItemPrefab builds an empty item named "Item".
            var levelItem = ItemPrefab(typeof(Main).Assembly.GetType("Assets.Scripts.View.Handler.LevelItem"));
            var canvas = new GameObject("Canvas");
            foreach (var type in ViewTypes)
            {
                var view = Child(canvas, type.Name);
                // In the Editor scene only BoardView starts active; in the game scene every view
                // does.
                view.SetActive(!isEditor || type == typeof(BoardView));
                view.AddComponent<tk2dVisibilityBinding>().Path = type.Name + ".IsVisible";
                // Each public static ViewItem field other than IsVisible becomes a child named by
                // its path. For example, TitleView.Play becomes child "TitleView.Play" with a
                // Button and a click binding of that path.
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static)
                             .Where(f => f.FieldType == typeof(ViewItem) && f.Name != "IsVisible"))
                {
                    string path = type.Name + "." + field.Name;
                    var item = Child(view, path);
                    // LevelsView.Levels is the only list; every other field's binding kind comes
                    // from its name.
                    var binding = path == "LevelsView.Levels" ? item.AddComponent<UnityUIItemsBinding>() : Bind(item, field.Name);
                    binding.Path = path;
                    if (binding is UnityUIItemsBinding list)
                        list.PrefabItem = levelItem;
                    if (path == "WinView.IsStarsHidden")
                    {
                        Child(item, "Star1").AddComponent<Image>();
                        Child(item, "Star2").AddComponent<Image>();
                    }
                }
                if (type == typeof(TitleView))
                {
                    var decor = Child(view, "Decor");
                    for (int i = 1; i <= 2; i++)
                        Child(decor, "Sprite" + i).AddComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
                    decor.AddComponent<Shimmering>();
                }
            }

            // EasyBinding collects every binding in its Awake, and the view handlers need it.
            canvas.AddComponent<EasyBinding>();
            // Empties Views.set, then gives each handler field of Views a new instance of its
            // declared type.
            Views.set.Clear();
            foreach (var field in typeof(Views).GetFields(BindingFlags.Public | BindingFlags.Static)
                         .Where(f => typeof(MyViewHandler).IsAssignableFrom(f.FieldType)))
                field.SetValue(null, Activator.CreateInstance(field.FieldType));
        }

        /// <summary>
        /// The binding kind follows the field's name; the Text or Button goes on first, since the
        /// binding reads it in Init.
        /// </summary>
        static tk2dBinding Bind(GameObject item, string field)
        {
            // IsStarsHidden gives a visibility binding and HintsNumber a text binding. A name
            // matching neither rule, such as Pause, gives a click binding.
            if (System.Text.RegularExpressions.Regex.IsMatch(field, "^(Is|Has|Can)[A-Z]"))
                return item.AddComponent<tk2dVisibilityBinding>();
            if (field == "Text" || field.EndsWith("Text") || field.EndsWith("Price") || field.EndsWith("Number"))
            {
                item.AddComponent<Text>();
                return item.AddComponent<UnityUITextBinding>();
            }
            item.AddComponent<Button>();
            return item.AddComponent<UnityUIOnClickBinding>();
        }

        /// <summary>An item of a list: one child per public field, its binding's Path the field's name.</summary>
        static GameObject ItemPrefab(Type itemType)
        {
            // The item's children are named after the type's public fields, and each child's
            // binding Path is that bare field name.
            var item = new GameObject(itemType == null ? "Item" : itemType.Name);
            if (itemType != null)
                foreach (var field in itemType.GetFields())
                    Bind(Child(item, field.Name), field.Name).Path = field.Name;
            return Engine.Prefab(item);
        }

        static GameObject CellPrefab()
        {
            var cell = new GameObject("PuzzleCell");
            cell.SetActive(false);
            Child(cell, "Sprite").AddComponent<tk2dSprite>();
            Child(cell, "Highlight");
            var parts = Child(cell, "ShapeParts");
            var collection = new tk2dSpriteCollectionData { spriteNames = { "blank" } };
            // All four parts share one sprite collection whose only sprite is "blank".
            for (int i = 0; i < 4; i++)
                Child(parts, "Part" + i).AddComponent<tk2dSlicedSprite>().Collection = collection;
            Child(cell, "Text").AddComponent<TextMesh>();
            foreach (var marker in new[] { "QuestionMark", "IsSolved", "IsClosed", "IsNew" })
                Child(cell, marker);
            cell.AddComponent<PuzzleCell>();
            return Engine.Prefab(cell);
        }

        /// <summary>EnableLoader's Awake switches on the inactive sparkles.</summary>
        static void Effects()
        {
            var effects = new GameObject("Effects");
            var sparkles = Child(effects, "Sparkles");
            sparkles.SetActive(false);
            sparkles.AddComponent<EnableOnLoad>();
            sparkles.AddComponent<ParticleSystem>();
            sparkles.AddComponent<Renderer>().sharedMaterial = new Material { name = "Sparkles" };
            sparkles.AddComponent<SetRendererQueue>();
            sparkles.AddComponent<ParticleSortLayerScript>();
            effects.AddComponent<EnableLoader>();
        }

        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            // The new object is parented to the given one and otherwise left as created.
            child.transform.SetParent(parent.transform);
            return child;
        }

        static void SetStatic(Type type, string field) =>
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }
}
