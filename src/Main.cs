/*
 * Singleton that runs both the game and the level editor scene. ManualStart loads the save and the
 * pack metadata, picks a mouse handler, then opens the title view or starts the constructor and
 * loads a level. Levels come from per-pack JSON resources cached in packs. Load rebuilds the grid
 * and copies each JsonCell into a PuzzleCell in ForEachCell order, refilling the static
 * color-to-number map on InGameMouseHandler. Update routes keys and mouse buttons to views, editor
 * shortcuts and the current handler. Editor setters act on the first highlighted cell, and saves
 * write resources only inside the Unity editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.MeldeFen.Common.Utils;
using Assets.Scripts;
using Assets.Scripts.Analytics;
using Assets.Scripts.Domain;
using Assets.Scripts.Grid;
using Assets.Scripts.Json;
using Assets.Scripts.View;
using Assets.TK2DEasyBinding.Bindings;
using Gamelogic;
using Gamelogic.Grids;
using UnityEngine;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Platform;
using Assets.Scripts.Ads;
using Random = UnityEngine.Random;

public class Main : Singleton<Main>
{
    #region Fields

    /// <summary>
    /// Seconds within which a second left press counts as a double click in the editor. With 0.25,
    /// a press 0.2s after the last recorded one is a double click.
    /// </summary>
    private const float catchTime = 0.25f;

    /// <summary>
    /// Cache behind Shapes; stays null until the first read.
    /// </summary>
    private JsonPuzzleParts shapes;

    /// <summary>
    /// Time.time of the last recorded left press, compared against catchTime.
    /// </summary>
    private float lastClickTime;

    public Transform cellPrefab;
    public GameObject root;

    public IGridSetup gridSetup;

    public IMouseHandler mouseHandler;

    /// <summary>
    /// Pack number. It is the packs key, part of the levels resource name and, as a string, the
    /// jsonMeta key.
    /// </summary>
    public int loadPack = 1;

    /// <summary>
    /// One-based index into the current pack; every lookup subtracts one.
    /// </summary>
    public int loadLevel = 1;

    public Save save;

    public JsonMeta jsonMeta;

    /// <summary>
    /// Packs loaded so far, keyed by pack number.
    /// </summary>
    public Dictionary<int, JsonLevelsPack> packs = new Dictionary<int, JsonLevelsPack>();

    /// <summary>
    /// Loads the current pack on first access, so callers can index pack.levels directly.
    /// </summary>
    public JsonLevelsPack pack
    {
        get
        {
            if (!packs.ContainsKey(loadPack))
            {
                LoadPack(loadPack);
            }
            return packs[loadPack];
        }
    }

    /// <summary>
    /// When true, Save appends the grid as a new level instead of replacing the current one.
    /// </summary>
    public bool asNew;

    /// <summary>
    /// When true, Load jumps to the pack's last level.
    /// </summary>
    public bool loadLast;

    public bool canSave;

    /// <summary>
    /// Checked against the loaded scene name on every read.
    /// </summary>
    public bool IsEditorMode
    {
        get
        {
            return Application.loadedLevelName.Equals("Editor");
        }
    }

    /// <summary>
    /// Key such as "2-5" for pack 2, level 5. It is the key used in save.completed.
    /// </summary>
    public string LevelName
    {
        get
        {
            return loadPack + "-" + loadLevel;
        }
    }

    /// <summary>
    /// Which handler kind is wanted. UpdateMouseHandler replaces mouseHandler when the instance no
    /// longer matches this flag.
    /// </summary>
    public bool isInGameMouseHandler;

    /// <summary>
    /// Editor state as an int. The editor handler sets it from the clicked cell, and Update pushes
    /// it into the highlighted cell.
    /// </summary>
    public int selectedState;

    /// <summary>
    /// Index of the loaded level's size in S.GridSizes, or -1 when the size is not listed.
    /// </summary>
    public int gridSizesSelected;

    #endregion

    #region Construct/dest

    /// <summary>
    /// The save must be loaded before InitServices reads save.completed. LoadMeta must run before
    /// Load or any metadata count lookup.
    /// </summary>
    public void ManualStart()
    {
        Application.targetFrameRate = 30;

        save = LoadSave("save.json");

        if (!IsEditorMode)
        {
            Views.CloseAll();
        }

        SetMouseHandler();

        LoadMeta();
        if (!IsEditorMode)
            InGameLoading();
        if (IsEditorMode)
            EditorLoading();
    }

    /// <summary>
    /// Deserialized from the shapes text asset on first use, then served from the cache.
    /// </summary>
    public JsonPuzzleParts Shapes
    {
        get
        {
            return shapes ?? (shapes = FileUtils.LoadAndDeserializeFromAsset<JsonPuzzleParts>(Resources.Load<TextAsset>("shapes")));
        }
    }

    /// <summary>
    /// Outside the editor the in-game handler is forced. In the editor the current flag value picks
    /// the handler.
    /// </summary>
    private void SetMouseHandler()
    {
        if (!IsEditorMode)
            isInGameMouseHandler = true;
        mouseHandler = isInGameMouseHandler ? (IMouseHandler)new InGameMouseHandler() : new EditorMouseHandler();
    }

    /// <summary>
    /// Returns the stored save. When deserializing yields null, it writes a fresh Save to the path
    /// first, so the next load finds a file.
    /// </summary>
    public static Save LoadSave(string path)
    {
        Save save = FileUtils.LoadAndDeserialize<Save>(path);
        if (save != null) return save;
        save = new Save();
        SaveGame(save, path);
        return save;
    }

    public static void SaveGame(Save save, string path)
    {
        FileUtils.SafeWriteToFile(save, path);
    }

    private void InGameLoading()
    {
        InitServices();
        // Every optional click binding plays the click sound.
        UnityUIOnClickBinding.onClickOptional = () => Singleton<SoundController>.Instance.Play("click");
        Views.titleViewHandler.Open();
    }

    /// <summary>
    /// Builds an x by y grid and gives each nonzero cell the next non-white color in enum order;
    /// zero cells become white. The puzzle array must cover every grid point. More nonzero cells
    /// than non-white colors makes collorList[i++] throw.
    /// </summary>
    public void LoadFromArray(int[,] puzzle, int[,] solution, int x, int y)
    {
        Build(x + "x" + y);
        RectGridBehaviour g = (RectGridBehaviour)gridSetup;
        IGrid<PuzzleCell, RectPoint> grid = g.Grid;
        int i = 0;
        // Cleared first because Add throws on a color already mapped by an earlier level.
        InGameMouseHandler.colorValuesMap.Clear();
        List<PuzzleCellColor> collorList = EnumUtil.GetValues<PuzzleCellColor>().Where(color => color != PuzzleCellColor.White).ToList();
        foreach (var point in grid)
        {
            int v = puzzle[point.X, point.Y];
            PuzzleCell cell = grid[point];
            cell.PuzzleCellColor = v == 0 ? PuzzleCellColor.White : collorList[i++];
            cell.Number = v;
            if (v != 0)
            {
                InGameMouseHandler.colorValuesMap.Add(cell.PuzzleCellColor, v);
            }
        }
    }

    private void EditorLoading()
    {
        Singleton<ConstructorGrid>.Instance.ManualStart();
        Load();
    }

    public void InitServices()
    {
        Singleton<AnalyticsInst>.Instance.ManualStart();
        // The banner is requested only once level "1-1" has been completed.
        if (save.completed.ContainsKey("1-1"))
        {
            AdMob.RequestBanner();
        }
        Platf.Inst.InitPaymentServices();
    }

    /// <summary>
    /// Takes "WxH", so "5x7" gives width 5 and height 7. Old cells are despawned before the new
    /// grid replaces gridSetup.
    /// </summary>
    public void Build(string size)
    {
        string[] sizeArr = size.Split('x');

        GridBuilder.DespawnPuzzleCells(root.transform);

        gridSetup = GridBuilder.CreateRectGrid(root, int.Parse(sizeArr[0]), int.Parse(sizeArr[1]));
    }


    #endregion

    #region Callbacks

    /// <summary>
    /// Input is handled in this order each frame. First the back key, then the levels view, which
    /// takes the whole frame. Then the editor debug keys, and an early return in game unless the
    /// board is visible. Then editor shortcuts, handler sync, and the mouse buttons unless the shop
    /// or pause view is showing.
    /// </summary>
    private void Update()
    {
        if (!IsEditorMode)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Views.OnBackButton();
            }

            if (Views.levelsViewHandler.IsVisible)
            {
                Views.levelsViewHandler.Update();
                return;
            }
        }

        // Inside the Unity editor, L fills in the solution on the board and Space advances from
        // the win view.
        if (Application.isEditor)
        {
            if (Input.GetKeyUp(KeyCode.L))
            {
                if (Views.boardViewHandler.IsVisible)
                {
                    LoadSolution();
                }
            }

            if (Input.GetKeyUp(KeyCode.Space))
            {
                if (Views.winViewHandler.IsVisible)
                {
                    Views.winViewHandler.Next();
                }
            }
        }


        if (!IsEditorMode && !Views.boardViewHandler.IsVisible) return;

        if (IsEditorMode)
        {
            // While the constructor is active, input belongs to it and the grid is skipped.
            if (Singleton<ConstructorGrid>.Instance.gameObject.activeSelf) return;

            // Pushes the chosen state into the highlighted cell every frame, assigning only when
            // it differs.
            if (gridSetup.HasAnyHighlight)
            {
                PuzzleCell cell = gridSetup.FirstHighlightedCell;
                if ((int)cell.State != selectedState)
                    cell.State = (PuzzleCellState)selectedState;
            }
            // Ctrl+Delete resets the grid and ends the frame. It is checked before the plain
            // Delete release below.
            if (Input.GetKey(KeyCode.Delete) && Input.GetKey(KeyCode.LeftControl))
            {
                gridSetup.Reset();
                return;
            }

            if (Input.GetKeyUp(KeyCode.C))
                if (gridSetup.HasAnyHighlight)
                    gridSetup.FirstHighlightedCell.NextAvailableColor();

            // A middle click toggles the handler kind. Switching to the editor handler at once
            // selects the cell under the cursor.
            if (Input.GetMouseButtonUp(2))
            {
                isInGameMouseHandler = !isInGameMouseHandler;
                UpdateMouseHandler();

                if (!isInGameMouseHandler)
                {
                    Vector3 pos = GridBuilderUtils.ScreenToWorld(root, Input.mousePosition);
                    if (gridSetup.Contains(pos))
                    {
                        mouseHandler.OnMouseDown(pos);
                    }
                }

                return;
            }
            // Releasing Delete clears the number and shape of the highlighted cell.
            if (Input.GetKeyUp(KeyCode.Delete))
            {
                SetNumber(0);
                SetShape(null);
            }
        }

        // Brings mouseHandler in line with the flag after any change to it.
        UpdateMouseHandler();

        if (Views.shopViewHandler.IsVisible) return;

        if (Views.pauseViewHandler.IsVisible) return;

        if (Input.GetMouseButtonDown(1))
        {
            mouseHandler.OnRightMouseDown();
        }

        if (Input.GetMouseButtonDown(0))
        {
            // A second press within catchTime is a double click. With the in-game handler it
            // switches to the editor handler; otherwise it opens the constructor.
            if (IsEditorMode && Time.time - lastClickTime < catchTime)
            {
                if (isInGameMouseHandler)
                {
                    isInGameMouseHandler = false;
                    UpdateMouseHandler();
                    return;
                }
                OpenConstructor();
            }
            else
            {
                OnMouseDown();
            }

            // The handler-switch branch returns before this line, so only single clicks and
            // constructor opens are recorded.
            lastClickTime = Time.time;
        }

        if (Input.GetMouseButton(0))
        {
            mouseHandler.OnMouseMove();
        }
        if (Input.GetMouseButtonUp(0))
        {
            mouseHandler.OnMouseUp();
        }
    }

    /// <summary>
    /// Presses outside the grid bounds are ignored.
    /// </summary>
    private void OnMouseDown()
    {
        Vector3 pos = GridBuilderUtils.ScreenToWorld(root, Input.mousePosition);
        if (gridSetup.Contains(pos))
        {
            mouseHandler.OnMouseDown(pos);
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Hides the puzzle root and shows the constructor grid; CloseConstructor reverses this.
    /// </summary>
    public void OpenConstructor()
    {
        root.SetActive(false);
        Singleton<ConstructorGrid>.Instance.gameObject.SetActive(true);
    }

    public void CloseConstructor()
    {
        root.SetActive(true);
        Singleton<ConstructorGrid>.Instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// This setter and the ones below it act on the first highlighted cell and do nothing when no
    /// cell is highlighted.
    /// </summary>
    public void SetNumber(int number)
    {
        if (!gridSetup.HasAnyHighlight) return;
        PuzzleCell cell = gridSetup.FirstHighlightedCell;
        cell.Number = number;
    }

    public void SetColor(int color)
    {
        if (!gridSetup.HasAnyHighlight) return;
        PuzzleCell cell = gridSetup.FirstHighlightedCell;
        cell.PuzzleCellColor = (PuzzleCellColor)color;
    }

    public void SetShape(string shape)
    {
        if (!gridSetup.HasAnyHighlight) return;
        PuzzleCell cell = gridSetup.FirstHighlightedCell;
        cell.Shape = shape;
    }

    /// <summary>
    /// Shuffles the non-white colors. Each cell with a number or shape gets the next color, with
    /// its number mapped to that color; other cells become white. More such cells than colors makes
    /// colors[i++] throw.
    /// </summary>
    public void SetColors()
    {
        List<PuzzleCellColor> colors = EnumUtil.GetValues<PuzzleCellColor>().Where(color => color != PuzzleCellColor.White).ToList();
        colors.Shuffle();
        InGameMouseHandler.colorValuesMap.Clear();
        int i = 0;
        gridSetup.ForEachCell(cell =>
        {
            if (cell.HasNumber || cell.HasShape)
            {
                cell.PuzzleCellColor = colors[i++];
                InGameMouseHandler.colorValuesMap.Add(cell.PuzzleCellColor, cell.Number);
            }
            else
            {
                cell.PuzzleCellColor = PuzzleCellColor.White;
            }
        });
    }

    /// <summary>
    /// Creates a new handler only when the type differs, so calling this every frame keeps the same
    /// instance. Entering the in-game handler also clears highlights.
    /// </summary>
    public void UpdateMouseHandler()
    {
        if (isInGameMouseHandler && !(mouseHandler is InGameMouseHandler))
        {
            gridSetup.HiglightOff();
            mouseHandler = new InGameMouseHandler();
        }
        if (!isInGameMouseHandler && !(mouseHandler is EditorMouseHandler))
        {
            mouseHandler = new EditorMouseHandler();
        }
    }

    /// <summary>
    /// Copies the chosen element's shape onto the highlighted cell and closes the constructor. With
    /// no highlight, the constructor stays open.
    /// </summary>
    public void OnChooseElement(PuzzleCell selectedCell)
    {
        if (!gridSetup.HasAnyHighlight) return;
        CloseConstructor();
        PuzzleCell cell = gridSetup.FirstHighlightedCell;
        cell.Shape = selectedCell.Shape;
    }

    public void Save()
    {
        // loadLevel is one-based, so level 3 is saved at index 2.
        SaveNewAs(loadLevel - 1, asNew);
    }

    /// <summary>
    /// Appends when asNew is set or the index is past the end; otherwise replaces the level at that
    /// index in place. The new level carries no puzzleCellsIndexes.
    /// </summary>
    private void SaveNewAs(int index, bool asNew = false)
    {
        JsonLevel pattern =
            new JsonLevel
            {
                name = "test",
                width = gridSetup.Width,
                height = gridSetup.Height,
                side = gridSetup.FormSide,
                cells = gridSetup.ToJsonCells(),
            };

        if (asNew)
        {
            pack.levels.Add(pattern);
        }
        else if (index >= pack.levels.Count)
        {
            pack.levels.Add(pattern);
        }
        else
        {
            pack.levels.RemoveAt(index);
            pack.levels.Insert(index, pattern);
        }
        SavePack(pack);
    }

    /// <summary>
    /// Overwrites the level's cells and drops any stored puzzle indexes.
    /// </summary>
    private void SaveSolutionIn(int index)
    {
        JsonLevel level = pack.levels[index];
        level.cells = gridSetup.ToJsonCells();
        level.puzzleCellsIndexes = null;
        SavePack(pack);
        Debug.Log("Saved solution as " + (index + 1));
    }

    /// <summary>
    /// Keeps the cells and stores the indexes the grid computes for this level.
    /// </summary>
    private void SavePuzzleIn(int index)
    {
        JsonLevel level = pack.levels[index];
        level.puzzleCellsIndexes = gridSetup.GetPuzzleCellIndexes(level);
        SavePack(pack);
        Debug.Log("Saved puzzle as " + (index + 1));
    }

    /// <summary>
    /// Inside the Unity editor only: it records the pack's level count under loadPack in jsonMeta,
    /// then writes both the metadata and the pack. The file name comes from loadPack, not from the
    /// argument.
    /// </summary>
    private static void SavePack(JsonLevelsPack pack)
    {
        if (Application.isEditor)
        {
            var dictionary = Singleton<Main>.Instance.jsonMeta.levelsInPackCounts;
            string key = Singleton<Main>.Instance.loadPack.ToString();
            if (!dictionary.ContainsKey(key))
                dictionary.Add(key, 0);
            dictionary[key] = pack.levels.Count;
            FileUtils.SaveToResources(Singleton<Main>.Instance.jsonMeta, "json-meta.json");
            FileUtils.SaveToResources(pack, "levels-" + Singleton<Main>.Instance.loadPack + ".json");
        }
    }

    /// <summary>
    /// Deserializes the levels-N text asset at most once per pack number.
    /// </summary>
    private void LoadPack(int packNumber)
    {
        if (packs.ContainsKey(packNumber))
            return;
        packs.Add(packNumber,
            FileUtils.LoadAndDeserializeFromAsset<JsonLevelsPack>(
                Resources.Load<TextAsset>("levels-" + packNumber)));
    }

    private void LoadMeta()
    {
        jsonMeta =
            FileUtils.LoadAndDeserializeFromAsset<JsonMeta>(
                Resources.Load<TextAsset>("json-meta"));
    }

    public int CurrentPackLevelsCount
    {
        // Read from the metadata, not from the loaded pack. The dictionary indexer throws when the
        // pack key is missing.
        get { return jsonMeta.levelsInPackCounts[loadPack.ToString()]; }
    }

    public void Load()
    {
        // Clamps loadLevel to the pack size. With 10 levels, loadLevel 12 becomes 10 and the
        // method returns without building.
        if (loadLast)
            loadLevel = pack.levels.Count;
        if (loadLevel > pack.levels.Count)
        {
            print("no more levels");
            loadLevel = pack.levels.Count;
            return;
        }

        // pack.levels is zero-based while loadLevel starts at 1.
        JsonLevel puzzle = pack.levels[loadLevel - 1];

        gridSizesSelected = S.GridSizes.ToList().IndexOf(puzzle.width + "x" + puzzle.height);

        GridBuilder.DespawnPuzzleCells(root.transform);

        gridSetup = GridBuilder.CreateRectGrid(root, puzzle.width, puzzle.height);

        InGameMouseHandler.colorValuesMap.Clear();

        gridSetup.Reset();
        int i = 0;
        // Cells are consumed in ForEachCell order, so puzzle.cells must list them in that order
        // and hold at least one per cell.
        gridSetup.ForEachCell(cell =>
        {
            JsonCell jsonCell = puzzle.cells[i++];
            cell.jsonCell = jsonCell;
            cell.Number = jsonCell.number;
            cell.Shape = jsonCell.shape;
            // An empty side falls back to the enum default; otherwise the stored name is parsed.
            cell.Side = string.IsNullOrEmpty(jsonCell.side) ? default(SideEnumType) : (SideEnumType)Enum.Parse(typeof(SideEnumType), jsonCell.side);
            cell.State = jsonCell.state;
            // Cells with a number or shape get their stored color and a map entry. In the editor,
            // plain cells also take their stored color; in game they stay as Reset left them.
            if (cell.HasNumber || cell.HasShape || IsEditorMode)
            {
                cell.PuzzleCellColor = (PuzzleCellColor)Enum.Parse(typeof(PuzzleCellColor), jsonCell.color);
                if (cell.HasNumber || cell.HasShape)
                {
                    InGameMouseHandler.colorValuesMap.Add(cell.PuzzleCellColor, jsonCell.number);
                }
            }
        });
    }

    public void Rotate()
    {
        if (!gridSetup.HasAnyHighlight) return;
        PuzzleCell cell = gridSetup.FirstHighlightedCell;
        // Cycles through four sides; side 3 wraps to 0.
        cell.Side = (SideEnumType)(((int)cell.Side + 1) % 4);
    }

    public void Next()
    {
        // Advances the level, then reopens the board view to show it.
        loadLevel++;
        Views.boardViewHandler.Open();
    }

    /// <summary>
    /// Does nothing beyond logging in the editor. In game it hides the banner and board, counts the
    /// game and records a first completion with a commit. It then plays the win sound and opens the
    /// win view.
    /// </summary>
    public void OnWin()
    {
        Debug.Log("WIN");
        if (IsEditorMode) return;
        AdMob.HideBanner();
        Views.boardViewHandler.Hide();
        save.gamesPlayed++;
        if (!save.completed.ContainsKey(LevelName))
        {
            save.completed.Add(LevelName, new LevelState());
            save.Commit();
        }
        Singleton<SoundController>.Instance.Play("cat_super", 0.6f);
        Views.winViewHandler.Open();
    }

    /// <summary>
    /// Paints every cell with its stored solution color, then checks for a win. The cast requires
    /// the in-game handler to be active.
    /// </summary>
    public void LoadSolution()
    {
        JsonLevel puzzle = pack.levels[loadLevel - 1];

        int i = 0;
        gridSetup.ForEachCell(cell => cell.PuzzleCellColor = GetColor(puzzle.cells[i++]));

        ((InGameMouseHandler)mouseHandler).CheckWinState();
    }

    /// <summary>
    /// Parses the stored color name into the enum; an unknown name makes Enum.Parse throw.
    /// </summary>
    private static PuzzleCellColor GetColor(JsonCell jsonCell)
    {
        return (PuzzleCellColor)Enum.Parse(typeof(PuzzleCellColor), jsonCell.color);
    }

    /// <summary>
    /// Finds the stored cell by reference, the same object Load put in cell.jsonCell. It paints
    /// that cell's solution color, marks it solved and records the hint before checking for a win.
    /// </summary>
    public void OnHintSelected(PuzzleCell cell)
    {
        cell.PuzzleCellColor = GetColor(pack.levels[loadLevel - 1].cells.First(jsonCell => cell.jsonCell == jsonCell));
        cell.Solved = true;
        Singleton<SoundController>.Instance.Play("button_click");
        Views.boardViewHandler.OnHintUsed();
        ((InGameMouseHandler)mouseHandler).CheckWinState();
    }

    #endregion
}
