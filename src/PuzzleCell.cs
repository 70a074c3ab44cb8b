/*
 * A pooled grid tile that shows a colour, an optional number or shape, a highlight, and solved and
 * question-mark markers, each drawn through child objects looked up by name on every use. Every
 * property setter stores its value and then refreshes the matching children, so what is shown
 * follows the fields. Mode ranks number, shape, solved and colour to decide which cells have a
 * fixed colour. The colouring helpers use that ranking to paint only free cells, keeping one
 * remembered earlier colour for a single-step undo. Shapes are looked up by key in Main's shape
 * dictionary.
 */
using System;
using Assets.MeldeFen.Common.Utils;
using Assets.Scripts;
using Assets.Scripts.Domain;
using Assets.Scripts.Helpers;
using Gamelogic;
using Gamelogic.Grids;
using JetBrains.Annotations;
using UnityEngine;
using System.Linq;
using Assets.Scripts.Grid;
using IGLScriptableObject = Gamelogic.Grids.IGLScriptableObject;

public class PuzzleCell : TileCell, IGLScriptableObject
{
    /// <summary>
    /// Backing field for PuzzleCellColor; set it through the property so that the sprite tint
    /// follows.
    /// </summary>
    [SerializeField]
    PuzzleCellColor color;

    [SerializeField, Tooltip("The possible frames that this sprite supports.")]
    private Sprite[] sprites = new Sprite[0];

    [SerializeField]
    int frameIndex = 0;

    /// <summary>
    /// Backing field for HighlightOn; Awake clears it without a refresh, so the Highlight child
    /// changes only on the next presentation update.
    /// </summary>
    [SerializeField]
    private bool highlightOn;

    #region indicators
    string shape;
    SideEnumType side;
	private PuzzleCellState state;
	private int number;
	private bool solved;
	
	public bool Solved
	{
		get
		{
			return solved;
		}
		set
		{
			// Solved also feeds Mode: a solved cell with no number or shape becomes ColoredSolved,
			// and its colour becomes fixed.
			solved = value;
			transform.FindChild("IsSolved").gameObject.SetActive(value);
		}
	}

	public PuzzleCellState State { get { return state; } set { state = value; UpdateStateView(); } }

	void UpdateStateView()
	{
		// Normal shows the shape parts and the text, QuestionMark shows only the question mark,
		// and any other state hides all three.
		ShapeParts.gameObject.SetActive(state == PuzzleCellState.Normal);
		Text.gameObject.SetActive(state == PuzzleCellState.Normal);
		QuestionMark.gameObject.SetActive(state == PuzzleCellState.QuestionMark);
	}
	
    /// <summary>
    /// Must NOT use. use PuzzleCellColor as const.
    /// </summary>
    /// <value>Color</value>
    [Obsolete]
    public override Color Color { get; set; }

    /// <summary>
    /// Changing the highlight runs a full presentation refresh, which also rebuilds the shape
    /// parts.
    /// </summary>
    public bool HighlightOn { get { return highlightOn; } set { highlightOn = value; __UpdatePresentation(true); } }
    /// <summary>
    /// A colour change only retints the sprite; it does not run a full refresh.
    /// </summary>
    public PuzzleCellColor PuzzleCellColor { get { return color; } set { color = value; UpdateColor(); } }
    
    public int Number { get { return number; } set { number = value; UpdateNumber(); } }
	
	void UpdateNumber()
	{
		 // Writes to the first TextMesh found among the children; zero or a negative number blanks
		 // it, and 3 shows "3".
		 var tm = gameObject.GetComponentInChildren<TextMesh>();
        if(Number <= 0)
        {
            tm.text = string.Empty;
            return;
        }
        tm.text = Number.ToString();
	}
	
    public bool HasNumber { get { return Number > 0; } }
    public bool HasShape { get { return !string.IsNullOrEmpty(Shape); } }

    public int FrameIndex { get { return frameIndex; } set { frameIndex = value; __UpdatePresentation(true); } }

    #endregion

    protected tk2dSprite SpriteRenderer
    {
        get
        {
            // The Sprite child is looked up on every access; when the component is missing, an
            // error is logged and null is returned.
            var sr = transform.FindChild("Sprite").GetComponent<tk2dSprite>();
            if(sr == null)
            {
                Debug.LogError("The cell needs a child with a SpriteRenderer component attached");
            }
            return sr;
        }
    }
    public override Vector2 Dimensions
    {
        // Fixed at 200 by 200, matching the cellSize GridBuilder uses for spacing.
        get { return new Vector2(200f, 200f); }
    }
    public PuzzleCellMode Mode { get { 
    		// Checked in priority order: a number beats a shape, a shape beats solved, and only a
    		// plain unsolved cell is None (white) or Colored (any other colour); for example, a
    		// coloured cell with number 2 is ColoredNumber.
    		return HasNumber ? PuzzleCellMode.ColoredNumber : HasShape ? PuzzleCellMode.ColoredShape : Solved ? PuzzleCellMode.ColoredSolved :
    		color == PuzzleCellColor.White ? PuzzleCellMode.None : PuzzleCellMode.Colored; } }

    #region presentation

    #region shape

    public string Shape
    {
        get { return shape; }
        set
        {
            shape = value;
            // Assigning a shape clears any number, but clearing the shape leaves Number unchanged.
            if (!string.IsNullOrEmpty(shape))
            {
                Number = 0;
            }
            __UpdatePresentation(true);
        }
    }
    #endregion
    #endregion
    public void Awake()
    {
        highlightOn = false;
    }

    public override void __UpdatePresentation(bool forceUpdate)
    {
        transform.FindChild("Highlight").gameObject.SetActive(highlightOn);
        // All parts are reset before the current shape's parts are rebuilt, so any extra parts
        // from a previous shape stay hidden.
        ResetShapes();
        if (!string.IsNullOrEmpty(shape))
        {
            EnableShape();
        }
        UpdateColor();
    }

    void UpdateColor()
    {
        SpriteRenderer.color = S.ColorMap[color];
    }

    #region child shapes
    Transform ShapeParts { get { return transform.FindChild("ShapeParts"); } }
    Transform Text { get { return transform.FindChild("Text"); } }
	Transform QuestionMark { get { return transform.FindChild("QuestionMark"); } }
    #endregion

    /// <summary>
    /// Each part under ShapeParts is unrotated, stripped of its children and hidden; the
    /// container's own rotation, set by Side, is kept.
    /// </summary>
    void ResetShapes()
    {
        var parts = transform.FindChild("ShapeParts");
        for(int i = 0; i < parts.childCount; i++)
        {
            var trPart = parts.GetChild(i);
            trPart.transform.localEulerAngles = new Vector3(0,0,0);
            trPart.transform.DestroyChildrenImmediate();
            trPart.gameObject.SetActive(false);
        }
    }

	#region serialize
    public JsonPuzzlePart PuzzlePart { 
    	get {
			
    		// Within this class, this is read only by EnableShape, which runs only when the shape
    		// is non-empty.
    		return Singleton<Main>.Instance.Shapes.dictionary[Shape];
		} 
	}
    /// <summary>
    /// The JsonCell the cell was last filled from; GridSetup uses it to find the cell's index
    /// within a level.
    /// </summary>
    public JsonCell jsonCell { get; set; }

    public SideEnumType Side
    {
        get { return side; }
        set
        {
            side = value;
            UpdateSide();
        }
    }

    void UpdateSide()
    {
        // Cells without a shape return early, so their container keeps its current rotation; the
        // rotation is not reapplied when a shape is assigned later.
        if (!HasShape) return;
        var parts = transform.FindChild("ShapeParts");
        // Each side maps to a Z rotation of the whole container: Right 0, Down -90, Left -180, Up
        // -270; any other value throws.
        switch (Side)
        {
            case SideEnumType.Right:
                parts.SetLocalRotationZ(0);
                break;
            case SideEnumType.Down:
                parts.SetLocalRotationZ(-90);
                break;
            case SideEnumType.Left:
                parts.SetLocalRotationZ(-180);
                break;
            case SideEnumType.Up:
                parts.SetLocalRotationZ(-270);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    #endregion

    void EnableShape()
    {
        var parts = transform.FindChild("ShapeParts");

        var puzzlePart = PuzzlePart;
        // Configures child i of ShapeParts for part sprite i, so ShapeParts needs at least as many
        // children as the part has sprites.
        for (int i = 0; i < puzzlePart.partSprites.Count; i++)
        {
            var partSprite = puzzlePart.partSprites[i];

            var go = parts.GetChild(i).GetComponent<tk2dSlicedSprite>();
            go.SetSprite(partSprite.name);
            var color = partSprite.color;
            var dim = partSprite.dimensions;
            go.color = new Color(color.r, color.g, color.b, color.a);
            go.dimensions = new Vector2(dim.x, dim.y);
            go.transform.localPosition = new Vector3(partSprite.posX, partSprite.posY, partSprite.posZ);
            go.scale = new Vector3(partSprite.spriteScaleX, partSprite.spriteScaleY, 1);
            go.transform.SetLocalRotationZ(partSprite.spriteRotationZ);
            go.gameObject.SetActive(true);
            // Any children left on the part are destroyed once it is set up.
            go.gameObject.transform.DestroyChildrenImmediate();
        }
    }
    /// <summary>
    /// Angle changes rotate only the Sprite child, not the shape parts.
    /// </summary>
    public override void SetAngle(float angle)
    {
        SpriteRenderer.transform.SetLocalRotationZ(angle);
    }

    public override void AddAngle(float angle)
    {
        SpriteRenderer.transform.RotateAroundZ(angle);
    }


    /// <summary>
    /// One-slot undo memory: the first tryToSetColorOf after a commit or undo saves the colour, and
    /// later calls leave it alone.
    /// </summary>
    PuzzleCellColor prevColor;
    bool prevColorSet = false;
    
    public void tryToClear()
    {
        // Only plain coloured cells turn white; white, numbered, shaped and solved cells are left
        // as they are.
        if (Mode == PuzzleCellMode.Colored)
            clear();
    }

    void clear()
    {
        PuzzleCellColor = PuzzleCellColor.White;
    }
    
    public void tryToSetColorOf(PuzzleCell cell)
    {
        // Fixed cells ignore the call. For example, a white free cell painted red and then blue
        // keeps White saved, so undo returns it to white.
        if (IsColorFixed) return;
        if(!prevColorSet)
        {
            prevColorSet = true;
            prevColor = PuzzleCellColor;
        }
        PuzzleCellColor = cell.PuzzleCellColor;
    }

	public void undo()
	{
			// Restores the saved colour and lets the next paint save again; fixed cells are
			// skipped.
			if(IsColorFixed) return;
			
			PuzzleCellColor = prevColor;
			prevColorSet = false;
	}
	
	/// <summary>
	/// Only a number, a shape or solved fixes the colour; the colour itself never does, because
	/// those three Mode cases are checked first.
	/// </summary>
	bool IsColorFixed { get { return Mode == PuzzleCellMode.ColoredNumber || Mode == PuzzleCellMode.ColoredShape || Mode == PuzzleCellMode.ColoredSolved; } }
	
	public void commit()
	{
		// Accepts the current colour: the undo slot goes back to White, and the next paint saves a
		// fresh previous colour.
		prevColor = PuzzleCellColor.White;
		prevColorSet = false;
	}
	
	public void NextAvailableColor()
	{
		// The cast throws InvalidCastException if Main's grid setup is not a RectGridBehaviour.
		var grd = (RectGridBehaviour) Singleton<Main>.Instance.gridSetup;
		var grid = grd.Grid;
		// Takes colour values in enum order and keeps those that no cell on the current grid uses,
		// this cell included; the first of them is chosen.
		var notUsedColors = EnumUtil.GetValues<PuzzleCellColor>().Where(cellColor => grid.All(point => grid[point].PuzzleCellColor != cellColor)).ToList();

		// When every colour is already in use, the cell keeps its colour and only a message is
		// printed.
		if(notUsedColors.IsEmpty())
		{
			print("no more colors");
			return;
		}
		
		PuzzleCellColor = notUsedColors.First();
	}
}
