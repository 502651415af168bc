/*
 * Builds the drawing screen: a single editable ink editor sits in cvEditor, with buttons for undo,
 * redo, clear, a new random background and save, plus a palette and brush-size control whose
 * changes are forwarded to whichever editor is current. Page_Loaded sets everything up in order,
 * because every later step reads fields that InitializeComponent binds from the page's named
 * elements. Saving retires the current editor into _listInkWork as a read-only picture, creates a
 * fresh editor in its place, and rebuilds the cvInkList grid from the stored pictures, newest
 * first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace InkPresentationSample_StrokeSize
{
    public class Page : Canvas
    {
        /// <summary>
        /// Cached count of background URIs, used as the exclusive upper bound when picking a random
        /// one.
        /// </summary>
        int _MaxBackImage = 0;
        List<Uri> _listImageUri = new List<Uri>();

        /// <summary>
        /// Saved editors, oldest first; each stays alive with its strokes and is re-parented into
        /// cvInkList on every layout pass.
        /// </summary>
        List<UCInk> _listInkWork = new List<UCInk>();

        /// <summary>
        /// One size serves both new editors and the grid cells in UpdateInkList, so changing it
        /// rescales both.
        /// </summary>
        Size _szInk = new Size(300, 200);
        /// <summary>
        /// The editor currently drawn on; it is replaced on each save, so handlers must read the
        /// field at event time rather than keep a copy.
        /// </summary>
        UCInk _oInkEditor = null;

        System.Random _oRandom = new Random();
        
        TextBlock tbTalrerix;
        Canvas    cvInkList;
        Canvas    cvEditor;
        
        Canvas cvUndo;
        Canvas cvRedo;
        Canvas cvClear;
        Canvas cvChangeBG;
        Canvas cvSave;

        UCColorPalette _oPalette;
        UCColorBrushSize _oBrushSize;
        
        void InitializeComponent()
        {
            tbTalrerix = this.FindName("tbTalrerix") as TextBlock;    
            cvInkList = this.FindName("cvInkList") as Canvas;
            cvEditor = this.FindName("cvEditor") as Canvas;
                                      
            cvUndo = this.FindName("cvUndo") as Canvas;
            cvRedo = this.FindName("cvRedo") as Canvas;
            cvClear = this.FindName("cvClear") as Canvas;
            cvChangeBG = this.FindName("cvChangeBG") as Canvas;
            cvSave = this.FindName("cvSave") as Canvas;

            _oPalette = this.FindName("_oPalette") as UCColorPalette;
            _oBrushSize = this.FindName("_oBrushSize") as UCColorBrushSize;
        }

        public Page()
        {

        }
        /// <summary>
        /// The order matters: the palette must hold colors and a selection before the brush control
        /// and editor read _oPalette.Color, and the brush size must be set before CreateInkEditor
        /// copies it.
        /// </summary>
        public void Page_Loaded(object o, EventArgs e)
        {
            InitializeComponent();

            BrowserHost.Resize += new EventHandler(BrowserHost_Resize);
            
            LoadBackImages();

            BuildPaletteColors();

            _oBrushSize.StrokeSize = 6;
            _oBrushSize.Color = _oPalette.Color;
            _oBrushSize.SizeChanged += new EventHandler(_oBrushSize_SizeChanged);

            CreateInkEditor();
            ConnectEditorEvents();
        }

        void _oBrushSize_SizeChanged(object sender, EventArgs e)
        {
            _oInkEditor.StrokeSize = new Size(_oBrushSize.StrokeSize, _oBrushSize.StrokeSize);
        }

        /// <summary>
        /// Keeps the page filling the browser's display area whenever the host is resized.
        /// </summary>
        void BrowserHost_Resize(object sender, EventArgs e)
        {
            this.Width = BrowserHost.ActualWidth;
            this.Height = BrowserHost.ActualHeight;
        }




        void BuildPaletteColors()
        {
            _oPalette.AddColor(Color.FromRgb(193, 049, 049));
            _oPalette.AddColor(Color.FromRgb(227, 098, 029));
            _oPalette.AddColor(Color.FromRgb(227, 207, 029));
            _oPalette.AddColor(Color.FromRgb(183, 227, 029));
            _oPalette.AddColor(Color.FromRgb(029, 227, 104));
            _oPalette.AddColor(Color.FromRgb(029, 227, 167));
            _oPalette.AddColor(Color.FromRgb(029, 213, 227));
            _oPalette.AddColor(Color.FromRgb(029, 122, 227));
            _oPalette.AddColor(Color.FromRgb(128, 029, 189));

            _oPalette.AddColor(Color.FromRgb(255, 255, 255));
            _oPalette.AddColor(Color.FromRgb(204, 204, 204));
            _oPalette.AddColor(Color.FromRgb(153, 153, 153));
            _oPalette.AddColor(Color.FromRgb(127, 127, 127));
            _oPalette.AddColor(Color.FromRgb(102, 102, 102));
            _oPalette.AddColor(Color.FromRgb(77, 77, 77));
            _oPalette.AddColor(Color.FromRgb(51, 51, 51));
            _oPalette.AddColor(Color.FromRgb(28, 28, 28));
            _oPalette.AddColor(Color.FromRgb(0, 0, 0));

            // Selects index 9, the first entry of the second group of nine. The ColorChanged
            // handler is attached only after this call, so this first selection does not reach
            // _oPalette_ColorChanged while _oInkEditor is still null.
            _oPalette.SelectColor(9);

            _oPalette.ColorChanged += new PaletteEventHandler(_oPalette_ColorChanged);
        }

        /// <summary>
        /// Sends a palette pick to both the current editor, which applies it to the next stroke,
        /// and the brush-size preview.
        /// </summary>
        void _oPalette_ColorChanged(Color color)
        {
            _oInkEditor.StrokeColor = color;
            _oBrushSize.Color = color;
        }

        void LoadBackImages()
        {
            for (int i = 1; i <= 05; i++)
            {
                // The literal 0 in the format gives names bg_ink01.jpg through bg_ink05.jpg; this
                // naming only holds while i stays below 10.
                string strPath = string.Format("BackImage/bg_ink0{0}.jpg", i);
                Uri uri = new Uri(strPath, UriKind.Relative);
                _listImageUri.Add(uri);
            }
            _MaxBackImage = _listImageUri.Count;
        }
        Uri GetImageRandom()
        {
            // Random.Next excludes its upper bound, so with five URIs the index is 0 to 4.
            int nIndex = _oRandom.Next(0, _MaxBackImage);
            return _listImageUri[nIndex];
        }

        void CreateInkEditor()
        {
            // The second argument makes the new editor accept mouse drawing straight away.
            _oInkEditor = new UCInk( _szInk, true );
            _oInkEditor.BackImage = GetImageRandom();
            _oInkEditor.StrokeSize = new Size(_oBrushSize.StrokeSize, _oBrushSize.StrokeSize);
            if (_oPalette != null)
                _oInkEditor.StrokeColor = _oPalette.Color;
            
            cvEditor.Children.Add(_oInkEditor);
        }

        void ConnectEditorEvents()
        {
            cvUndo.MouseLeftButtonUp += new MouseEventHandler(cvUndo_MouseLeftButtonUp);
            cvRedo.MouseLeftButtonUp += new MouseEventHandler(cvRedo_MouseLeftButtonUp);
            cvClear.MouseLeftButtonUp += new MouseEventHandler(cvClear_MouseLeftButtonUp);
            cvChangeBG.MouseLeftButtonUp += new MouseEventHandler(cvChangeBG_MouseLeftButtonUp);
            cvSave.MouseLeftButtonUp += new MouseEventHandler(cvSave_MouseLeftButtonUp);
        }

        void cvUndo_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            _oInkEditor.Undo();
        }

        void cvRedo_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            _oInkEditor.Redo();
        }

        void cvClear_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            _oInkEditor.Clear(false);
        }

        void cvChangeBG_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            _oInkEditor.BackImage = GetImageRandom();
        }

        void cvSave_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            // An element can have only one parent, so the editor is detached here before
            // UpdateInkList adds it to cvInkList.
            cvEditor.Children.Clear();

            // With Editable off, the stored editor ignores mouse presses and no longer starts
            // strokes as a thumbnail.
            _oInkEditor.Editable = false;
            _listInkWork.Add(_oInkEditor); // 저장소에 넣어준다.
                        
            CreateInkEditor();

            UpdateInkList();
        }
        void UpdateInkList()
        {
            // Every stored editor is removed and re-added, so each one is placed exactly once per
            // pass.
            cvInkList.Children.Clear();

            int nCol = 1;
            int nRow = 1;
            int nMaxColView = 3; // 한 행에 표시할 컬럼의 개수

            Size szSplit = new Size(10, 10); // 각 UIInk 간의 에디터 사이즈.

            var nCountInk = _listInkWork.Count;
            for (int i = 0; i < nCountInk; i++)
            {
                // Walks the list backwards so the newest save lands top-left. With five saves, the
                // oldest is laid out fifth, at column 2 of row 2, which puts it at Left 310 and
                // Top 210.
                int nInkItem = nCountInk - i - 1;
                var ucInk = _listInkWork[ nInkItem ];

                cvInkList.Children.Add(ucInk);
                // Each cell advances by the editor size plus the 10-pixel gap: 310 across and 210
                // down.
                ucInk.SetValue(Canvas.LeftProperty, (_szInk.Width + szSplit.Width) * (nCol - 1) );
                ucInk.SetValue(Canvas.TopProperty, (_szInk.Height + szSplit.Height) * (nRow - 1));
               
                nCol++;
                if (nCol > nMaxColView)
                {
                    nCol = 1;
                    nRow++;
                }
            }


        }






    }
}
