/*
 * Builds one binding scene in the constructor and checks how EasyBinding drives it. Each binding
 * gets a path, and the tests change values through EasyBinding.Instance with lambdas such as () =>
 * Lists.Ui, whose member names match those paths. The tests then read the scene back. Items turns
 * a list's children into one "text@x,y" string, so order and positions are checked in a single
 * assertion.
 */
using System;
using System.Linq;
using Assets.TK2DEasyBinding.Bindings;
using Assets.TK2DEasyBinding.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>EasyBinding item lists and its rules.</summary>
    public class BindingTests
    {
        /// <summary>
        /// Each member's name matches a path given in the constructor ("Lists.Ui", "Lists.Tk",
        /// "Lists.Title", "Lists.Flag"); the tests only name them inside lambdas.
        /// </summary>
        static class Lists { public static object Ui, Tk, Title; public static bool Flag; }

        public class Entry { public string Name; }

        /// <summary>
        /// xUnit builds a new instance for every test, so these entries start fresh even though one
        /// test renames B.
        /// </summary>
        readonly Entry A = new Entry { Name = "a" }, B = new Entry { Name = "b" }, C = new Entry { Name = "c" };

        UnityUIItemsBinding ui;
        tk2dItemsBinding tk;
        GameObject flag;

        /// <summary>A Unity UI list (200 high items), a tk2d list (100 wide + 10) that scrolls, an inverted flag,
        /// a title fitted to the width of 5 characters.</summary>
        public BindingTests()
        {
            Engine.StartScene("Bindings", isEditor: false);
            var root = new GameObject("Root");
            var uiItem = new GameObject("UiItem");
            var label = Child(uiItem, "Label");
            label.AddComponent<Text>();
            Bind<UnityUITextBinding>(label, "Name");
            ui = Bind<UnityUIItemsBinding>(Child(root, "Ui"), "Lists.Ui");
            ui.PrefabItem = Engine.Prefab(uiItem);
            // The layout's default corners, 0 and 100, make each tk2d item 100 units wide.
            var tkItem = new GameObject("TkItem").AddComponent<tk2dUILayout>();
            label = Child(tkItem.gameObject, "Label");
            label.AddComponent<tk2dTextMesh>();
            Bind<tk2dTextBinding>(label, "Name");
            tk = Bind<tk2dItemsBinding>(Child(root, "Tk"), "Lists.Tk");
            tk.PrefabItem = Engine.Prefab(tkItem);
            tk.IsHorizontal = true;
            tk.Interval = 10f;
            tk.ScrollableArea = Child(root, "Area").AddComponent<tk2dUIScrollableArea>();
            var title = Child(root, "Title");
            title.AddComponent<tk2dTextMesh>();
            // Five characters at 20 units each make a fixed width of 100 at scale 1.
            Bind<tk2dTextFixedWidthBinding>(title, "Lists.Title").fixedWidthText = "12345";
            Bind<tk2dVisibilityBinding>(flag = Child(root, "Flag"), "Lists.Flag").Inverted = true;
            root.AddComponent<EasyBinding>();
        }

        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        static T Bind<T>(GameObject go, string path) where T : tk2dBinding
        {
            var binding = go.AddComponent<T>();
            binding.Path = path;
            return binding;
        }

        /// <summary>"text@x,y" of the children named "0", "1", ...</summary>
        static string Items(Component list)
        {
            var t = list.transform;
            // Items are found by name, so the list must keep its children named "0", "1", ... in
            // order. Adding 0f turns a -0 coordinate into 0, so the text never reads "-0".
            return string.Join(" ", Enumerable.Range(0, t.childCount).Select(i => t.Find(i.ToString())).Select(item =>
                (item.GetComponentInChildren<Text>()?.text ?? item.GetComponentInChildren<tk2dTextMesh>().text) + "@" + (item.localPosition.x + 0f) + "," + (item.localPosition.y + 0f)));
        }

        [Fact]
        public void ListsShowTheirItems()
        {
            var binding = EasyBinding.Instance;
            binding.bindings.SetAll(() => Lists.Ui, new[] { A, B, C });
            // Unity UI items stack downwards 200 apart, so index 2 is at y = -400.
            Assert.Equal("a@0,0 b@0,-200 c@0,-400", Items(ui));
            binding.bindings.SetAll(() => Lists.Ui, new[] { C });
            Assert.Equal("c@0,0", Items(ui));

            binding.AddItem(() => Lists.Tk, A);
            binding.AddItem(() => Lists.Tk, C);
            binding.InsertItem(() => Lists.Tk, 1, B);
            // Horizontal items step by width plus Interval, 100 + 10 = 110; inserting B at index 1
            // pushes C from 110 to 220.
            Assert.Equal("a@0,0 b@110,0 c@220,0", Items(tk));
            B.Name = "B";
            binding.UpdateItem(() => Lists.Tk, B);
            binding.RemoveItem(() => Lists.Tk, A);
            Assert.Equal("B@0,0 c@110,0", Items(tk));
            // Two items remain after A is removed, and 2 × 110 = 220, so the interval after the
            // last item counts too.
            Assert.Equal(220f, tk.ScrollableArea.ContentLength);
            binding.Clear(() => Lists.Tk);
            Assert.Equal(0, tk.transform.childCount);
        }

        [Fact]
        public void ValueOfAnUnsupportedBindingThrows()
        {
            Assert.Throws<ArgumentException>(() => EasyBinding.Instance.Value<object>(() => Lists.Ui));
        }

        [Fact]
        public void InvertedVisibilityHidesOnTrueAndReadsBackWhatWasSet()
        {
            EasyBinding.Instance.SetVisible(() => Lists.Flag, true);
            Assert.False(flag.activeSelf);
            // Value gives back what was set, which the inversion makes the opposite of activeSelf.
            Assert.True(EasyBinding.Instance.Value<bool>(() => Lists.Flag));
            EasyBinding.Instance.SetVisible(() => Lists.Flag, false);
            Assert.True(flag.activeSelf);
            Assert.False(EasyBinding.Instance.Value<bool>(() => Lists.Flag));
        }

        [Fact]
        public void FixedWidthTextShrinksFromTheScaleItStartedWith()
        {
            var mesh = GameObject.Find("Title").GetComponent<tk2dTextMesh>();
            EasyBinding.Instance.SetText(() => Lists.Title, "1234567890");
            // Setting the long text twice shows that the scale comes from the starting one: 10
            // characters × 20 = 200 against a width of 100 gives 0.5, not the 0.25 a second shrink
            // would give.
            EasyBinding.Instance.SetText(() => Lists.Title, "1234567890");
            Assert.Equal(0.5f, mesh.scale.x);
            EasyBinding.Instance.SetText(() => Lists.Title, "123");
            // "123" takes 60, which is under 100, so the scale returns to its starting 1 and does
            // not grow past it.
            Assert.Equal(1f, mesh.scale.x);
        }

        [Fact]
        public void InsertInTheMiddleAndRemoveRenameAndMoveTheItems()
        {
            ui.Set(new[] { A, C });
            ui.InsertItem(1, B, null);
            Assert.Equal("a@0,0 b@0,-200 c@0,-400", Items(ui));
            // Removing A renames and moves the rest, so B becomes child "0" at y = 0.
            ui.RemoveItemBindingByItem(A);
            Assert.Equal("b@0,0 c@0,-200", Items(ui));
        }
    }
}
