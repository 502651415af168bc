using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using Xunit;

// The plug-in's capture and browser host are shared by every page loaded.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InkPresentationSample_StrokeSize.Tests
{
    /// <summary>
    /// The page loaded as the start loads it; its parts are found by name and by the place the stand-in reports.
    /// </summary>
    public class PageTests
    {
        /// <summary>
        /// Plugin's constructor clears any capture left by an earlier test, but BrowserHost keeps
        /// the size from the last Resize.
        /// </summary>
        readonly Plugin _p = Start();

        /// <summary>
        /// If no parent folder holds src/Page.xaml, GetDirectoryName ends at null and Path.Combine
        /// throws.
        /// </summary>
        static Plugin Start()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "src/Page.xaml")))
                dir = Path.GetDirectoryName(dir);
            return new Plugin(Path.Combine(dir, "src/Page.xaml"));
        }

        string Screen => _p.Screen();

        /// <summary>
        /// Trim drops the indentation and any \r that AppendLine leaves. The added space makes
        /// "Ellipse" match every ellipse line but not a longer type name. Lines come in print
        /// order, with parents before their children.
        /// </summary>
        List<string> Lines(string what) => Screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(what + " ")).ToList();

        /// <summary>X, Y, width and height of the nth screen line that starts with the given words.</summary>
        double[] Box(string what, int n = 0)
        {
            // For "Ellipse _elSize at 12,40 size 10x10 ..." this gives 12, 40, 10 and 10, because
            // group 0, the whole match, is skipped. An n past the last matching line throws.
            var m = Regex.Match(Lines(what)[n], @" at (\S+),(\S+) size (\S+)x(\S+)");
            return m.Groups.Values.Skip(1).Select(g => double.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();
        }

        UCColorPalette Palette => (UCColorPalette)_p.Page.FindName("_oPalette");
        UCColorBrushSize BrushSize => (UCColorBrushSize)_p.Page.FindName("_oBrushSize");
        /// <summary>
        /// The slider is reached through a private field, so renaming that field breaks every
        /// slider test.
        /// </summary>
        HFSlider Slider => (HFSlider)typeof(UCColorBrushSize).GetField("_oSizeSlider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(BrushSize);
        /// <summary>
        /// Single throws unless the editor holds exactly one child. Each read looks again, so after
        /// a save this is the new pad.
        /// </summary>
        UCInk Pad => (UCInk)((Canvas)_p.Page.FindName("cvEditor")).Children.Single();

        void Click(string what, int n = 0)
        {
            var box = Box(what, n);
            // A box at 100,50 sized 40x20 is clicked at 120,60, and Plugin.Click moves, presses
            // and releases at that point.
            _p.Click(box[0] + box[2] / 2, box[1] + box[3] / 2);
        }

        /// <summary>Presses at the first point relative to the editor's pad, moves through the rest and releases at the last.</summary>
        void Draw(params double[] xy)
        {
            // The first InkPresenter ink printed is taken as the editor's pad, and the given
            // points are relative to its top left corner.
            var pad = Box("InkPresenter ink");
            _p.Down(pad[0] + xy[0], pad[1] + xy[1]);
            // Needs an even count of at least two values. A single pair gives no move, so the
            // press and the release fall on the same point.
            for (int i = 2; i < xy.Length; i += 2)
                _p.Move(pad[0] + xy[i], pad[1] + xy[i + 1]);
            _p.Up(pad[0] + xy[^2], pad[1] + xy[^1]);
        }

        /// <summary>The stroke lines of the pad in cvEditor.</summary>
        List<string> Strokes()
        {
            var lines = Screen.Split('\n').Select(l => l.Trim()).ToList();
            // Stroke lines follow their pad's own line and come before its children. With no pad,
            // FindIndex gives -1, Skip(0) starts at the page's line and TakeWhile returns nothing.
            return lines.Skip(lines.FindIndex(l => l.StartsWith("InkPresenter ink")) + 1).TakeWhile(l => l.StartsWith("stroke")).ToList();
        }

        /// <summary>Presses the slider's handle and moves it to the given offset along its track; releases there unless
        /// told not to, and returns the point.</summary>
        double[] DragHandle(double offset, bool release = true)
        {
            var handle = Box("Canvas _cvSliderHandle");
            // Presses 3 right of and 10 below the handle's corner, then moves level to the track's
            // left edge plus the offset. For example, a track at 200 with offset 25 gives 225.
            var point = new[] { Box("Rectangle _rcSliderTrack")[0] + offset, handle[1] + 10 };
            _p.Down(handle[0] + 3, point[1]);
            _p.Move(point[0], point[1]);
            if (release)
                _p.Up(point[0], point[1]);
            return point;
        }

        [Fact]
        public void StartFillsThePaletteSetsTheBrushAndPutsOnePadInTheEditor()
        {
            // Slider value 12 goes with brush size 6, shown as "6.0". The preview ellipse is 4
            // larger than the size: 10 here, and 14.5 for 10.5 in the drag test.
            Assert.Equal(18, Palette.Count);
            Assert.Equal(Colors.White, Palette.Color);
            Assert.Equal(12, Slider.CurrentValue);
            Assert.Matches(@"^Ellipse _elSize at \S+ size 10x10 fill #FFFFFFFF$", Lines("Ellipse _elSize")[0]);
            Assert.EndsWith("text \"6.0\"", Lines("TextBlock _tbSize")[0]);
            Assert.Matches(@"^InkPresenter ink at \S+ size 300x200 background BackImage/bg_ink0[1-5]\.jpg strokes 0$", Lines("InkPresenter ink").Single());
            Assert.True(Pad.Editable);
            Assert.Equal(Colors.White, Pad.StrokeColor);
            Assert.Equal(6, Pad.StrokeSize.Width);
        }

        [Fact]
        public void ResizeTakesTheBrowserHostsSize()
        {
            // BrowserHost is static, so later tests in the run see an 800x600 host.
            _p.Resize(800, 600);
            Assert.Equal(new[] { 800d, 600d }, new[] { _p.Page.Width, _p.Page.Height });
        }

        [Fact]
        public void PressMoveAndReleaseDrawOneStrokeInThePadsColourAndSize()
        {
            var pad = Box("InkPresenter ink");
            _p.Move(pad[0] + 50, pad[1] + 50);
            _p.Move(pad[0] + 60, pad[1] + 60);
            Assert.Empty(Strokes());
            // Points are relative to the pad, and the stroke takes the starting white at size 6.
            Draw(20, 20, 40, 35, 60, 30);
            Assert.Equal(new[] { "stroke #FFFFFFFF 6x6 points 20,20 40,35 60,30" }, Strokes());
        }

        [Fact]
        public void UndoAndRedoTakeOffAndPutBackStrokesLastInFirstOut()
        {
            Draw(10, 10);
            Draw(20, 20);
            Click("Canvas cvUndo");
            Click("Canvas cvUndo");
            // This third undo finds nothing to take off and must change nothing. Redo then returns
            // the last undone stroke first.
            Click("Canvas cvUndo");
            Assert.Empty(Strokes());
            Click("Canvas cvRedo");
            Assert.Equal(new[] { "stroke #FFFFFFFF 6x6 points 10,10" }, Strokes());
            Click("Canvas cvRedo");
            // The last redo has nothing left, so two strokes remain.
            Click("Canvas cvRedo");
            Assert.EndsWith("points 20,20", Strokes().Last());
            Assert.Equal(2, Strokes().Count);
        }

        [Fact]
        public void ANewStrokeOrClearEmptiesRedo()
        {
            Draw(10, 10);
            Click("Canvas cvUndo");
            // Drawing after an undo should drop the undone 10,10 stroke, so the redo below
            // restores nothing.
            Draw(20, 20);
            Click("Canvas cvRedo");
            Assert.Equal(new[] { "stroke #FFFFFFFF 6x6 points 20,20" }, Strokes());
            Click("Canvas cvUndo");
            // The undo puts 20,20 up for redo. Clear should empty that list too, so the last redo
            // adds nothing.
            Click("Canvas cvClear");
            Click("Canvas cvRedo");
            Assert.Empty(Strokes());
        }

        [Fact]
        public void ClearTakesEveryStrokeAndKeepsTheBackground()
        {
            var background = Pad.BackImage;
            Draw(10, 10);
            Draw(20, 20, 30, 30);
            Click("Canvas cvClear");
            Assert.Empty(Strokes());
            Assert.Contains("background " + background + " strokes 0", Lines("InkPresenter ink")[0]);
        }

        [Fact]
        public void ChangeBackgroundDrawsOneOfTheFivePicturesAtRandom()
        {
            var seen = new HashSet<string>();
            // If each pick were uniform over the five pictures, all 40 would match the first with
            // a chance of (1/5)^39. Subset checks that no name outside the five appears.
            for (int i = 0; i < 40; i++)
            {
                Click("Canvas cvChangeBG");
                seen.Add(Regex.Match(Lines("InkPresenter ink")[0], @"background (\S+) strokes").Groups[1].Value);
            }
            Assert.Subset(Enumerable.Range(1, 5).Select(i => $"BackImage/bg_ink0{i}.jpg").ToHashSet(), seen);
            Assert.True(seen.Count > 1);
        }

        [Fact]
        public void SaveMovesThePadReadOnlyIntoTheGalleryAndStartsAFreshOne()
        {
            var saved = Pad;
            Draw(10, 10);
            // Picks the #FFE3CF1D swatch, the third Ellipse printed, and drags the size to its
            // minimum of 1. The new pad must carry both.
            Click("Ellipse", 2);
            DragHandle(0);
            Click("Canvas cvSave");
            Assert.False(saved.Editable);
            Assert.Same(saved, ((Canvas)_p.Page.FindName("cvInkList")).Children.Single());
            Assert.NotSame(saved, Pad);
            // 227, 207 and 29 are E3, CF and 1D in hex.
            Assert.Equal(Color.FromRgb(227, 207, 29), Pad.StrokeColor);
            Assert.Equal(1, Pad.StrokeSize.Width);
            Assert.Matches(@"background BackImage/bg_ink0[1-5]\.jpg strokes 0$", Lines("InkPresenter ink")[0]);

            // The saved pad now prints second. Pressing, moving and releasing on it must leave its
            // single stroke, because it is read only.
            var gallery = Box("InkPresenter ink", 1);
            _p.Down(gallery[0] + 50, gallery[1] + 50);
            _p.Move(gallery[0] + 80, gallery[1] + 60);
            _p.Up(gallery[0] + 80, gallery[1] + 60);
            Assert.EndsWith("strokes 1", Lines("InkPresenter ink")[1]);
        }

        [Fact]
        public void TheGalleryShowsThreePadsARowNewestFirst()
        {
            var pads = new List<UCInk>();
            for (int i = 0; i < 4; i++)
            {
                pads.Add(Pad);
                Click("Canvas cvSave");
            }
            var list = Box("Canvas cvInkList");
            double[] Cell(UCInk pad)
            {
                // UCInk index 0 is the editor's pad, so a gallery pad prints one place after its
                // index in cvInkList.
                var box = Box("UCInk", 1 + ((Canvas)_p.Page.FindName("cvInkList")).Children.IndexOf(pad));
                return new[] { box[0] - list[0], box[1] - list[1] };
            }
            // The newest pad sits at 0,0, each older one 310 further right, and the fourth wraps
            // to 0,210. The steps of 310 and 210 are the 300x200 pad plus 10.
            Assert.Equal(new[] { 0d, 0 }, Cell(pads[3]));
            Assert.Equal(new[] { 310d, 0 }, Cell(pads[2]));
            Assert.Equal(new[] { 620d, 0 }, Cell(pads[1]));
            Assert.Equal(new[] { 0d, 210 }, Cell(pads[0]));
        }

        [Fact]
        public void ClickingASwatchMakesItTheCurrentColour()
        {
            Click("Ellipse", 2);
            Assert.EndsWith("fill #FFE3CF1D", Lines("Rectangle _btnCurColor")[0]);
            Assert.EndsWith("fill #FFE3CF1D", Lines("Ellipse _elSize")[0]);
            Draw(10, 10);
            Assert.StartsWith("stroke #FFE3CF1D", Strokes()[0]);
        }

        [Fact]
        public void SwatchesSitInOneRowAndAnIndexOutsideTheListChangesNothing()
        {
            Assert.Equal(60, Box("Ellipse", 2)[0] - Box("Canvas _cvColorSet")[0]);
            Assert.Equal(465, Box("Rectangle _rcPalette")[2]);
            var raised = 0;
            Palette.ColorChanged += color => raised++;
            // With 18 colours the valid indexes are 0 to 17, so both calls are out of range.
            Palette.SelectColor(-1);
            Palette.SelectColor(18);
            Assert.Equal(0, raised);
            Assert.Equal(Colors.White, Palette.Color);
        }

        [Fact]
        public void DraggingTheSliderHandleSetsTheBrushSize()
        {
            var track = Box("Rectangle _rcSliderTrack")[2];
            // Not releasing shows that the size changes during the drag. Half the track gives 10.5
            // and a 14.5 preview.
            var point = DragHandle(track / 2, release: false);
            Assert.Matches(@" size 14\.5x14\.5 ", Lines("Ellipse _elSize")[0]);
            Assert.EndsWith("text \"10.5\"", Lines("TextBlock _tbSize")[0]);
            _p.Up(point[0], point[1]);
            Draw(10, 10);
            Assert.StartsWith("stroke #FFFFFFFF 10.5x10.5", Strokes()[0]);
        }

        [Fact]
        public void AReleasePastEitherEndOfTheSliderGivesMinOrMax()
        {
            // An offset of -50 lands before the track, and the track width plus 50 lands past its
            // end. Releases there clamp to 1 and 20.
            DragHandle(-50);
            Assert.Equal(1, Pad.StrokeSize.Width);
            DragHandle(Box("Rectangle _rcSliderTrack")[2] + 50);
            Assert.Equal(20, Pad.StrokeSize.Width);
        }

        [Fact]
        public void ShowAndHidePaletteFadeTheColourSetAndItsHitTesting()
        {
            Palette.HidePalette();
            BrushSize.HidePalette();
            // Every _cvColorSet line must be faded and not hit-testable, so the click below
            // reaches no swatch.
            Assert.All(Lines("Canvas _cvColorSet"), line => Assert.EndsWith("opacity 0 no hit", line));
            Click("Ellipse", 2);
            Assert.Equal(Colors.White, Palette.Color);
            Palette.ShowPalette();
            BrushSize.ShowPalette();
            Assert.All(Lines("Canvas _cvColorSet"), line => Assert.DoesNotMatch("opacity|no hit", line));
            Assert.False(Palette.IsToggle() || BrushSize.IsToggle());
            Palette.Position(new System.Windows.Point(5, 7));
            // The printed place is on the page, so the palette's parents must add no offset.
            Assert.StartsWith("UCColorPalette _oPalette at 5,7 ", Lines("UCColorPalette")[0]);
        }

        [Fact]
        public void SliderOptionsSetItsRangeLengthAndEvents()
        {
            var slider = Slider;
            slider.SliderLength = 100;
            // The -5 should be ignored: 106 is the length of 100 plus 6.
            slider.SliderLength = -5;
            Assert.Equal(106, slider.Width);
            var value = slider.CurrentValue;
            slider.CurrentValue = 41;
            Assert.Equal(value, slider.CurrentValue);
            int changed = 0, changing = 0;
            slider.ValueChanged += (s, e) => changed++;
            slider.ValueChanging += (s, e) => changing++;
            // With mouse moves ignored, an unreleased drag should raise ValueChanging once and
            // ValueChanged not at all.
            slider.IsIgnoreMouseMove = true;
            DragHandle(50, release: false);
            Assert.Equal(new[] { 0, 1 }, new[] { changed, changing });
            // With a range of zero width, the handle should sit at the left edge of its zone.
            slider.MinValue = slider.MaxValue = 5;
            slider.CurrentValue = 5;
            Assert.Equal(Box("Canvas _cvSliderZone")[0], Box("Canvas _cvSliderHandle")[0]);
        }

        [Fact]
        public void TheSliderValueComesFromTheHandleOffsetRoundedForIntegerOnly()
        {
            var slider = Slider;
            slider.SliderLength = 100;
            // An offset of 25 on a length of 100 maps to 11.5. The default integer type rounds
            // that to 12, whether rounding goes to even or away from zero, while the double drag
            // keeps 11.5.
            DragHandle(25);
            Assert.Equal(12, slider.CurrentValue);
            slider.NumberType = NumberType.Double;
            DragHandle(25);
            Assert.Equal(11.5, slider.CurrentValue);
        }

        [Fact]
        public void ValueChangedIsRaisedOnlyWhenTheValueDiffers()
        {
            var changed = 0;
            Slider.ValueChanged += (s, e) => changed++;
            var point = DragHandle(Box("Rectangle _rcSliderTrack")[2] / 2, release: false);
            // The one-unit nudge and the release should land on the value the drag already set, so
            // only one change counts.
            _p.Move(point[0] + 1, point[1]);
            _p.Up(point[0] + 1, point[1]);
            Assert.Equal(1, changed);
        }

        [Fact]
        public void PadOptionsSetTheBackgroundAndEachNewStrokesLook()
        {
            var pad = Pad;
            var background = pad.BackImage;
            pad.BackImage = null;
            Assert.Same(background, pad.BackImage);
            pad.StrokeColor = Colors.Black;
            pad.OutlineColor = Colors.White;
            pad.StrokeSize = new System.Windows.Size(3, 4);
            Draw(10, 10);
            // The outline colour is not printed, so it is read from the pad's private _ink.
            var ink = (InkPresenter)typeof(UCInk).GetField("_ink", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pad);
            Assert.Equal(Colors.White, ink.Strokes[0].DrawingAttributes.OutlineColor);
            Assert.Equal(new[] { "stroke #FF000000 3x4 points 10,10" }, Strokes());
            Assert.Single(Strokes());
            // Clear(true) should drop the background too, so the line shows no background part
            // after the size.
            pad.Clear(true);
            Assert.EndsWith("size 300x200 strokes 0", Lines("InkPresenter ink")[0]);
        }

        [Fact]
        public void LeavingThePadWithTheButtonHeldEndsTheStrokeAndComingBackStartsANewOne()
        {
            // The point 40,-30 lies above the pad, which ends the first stroke at 40,20. Returning
            // at 60,60 starts a second stroke that holds 60,60 twice.
            Draw(20, 20, 40, 20, 40, -30, 60, 60, 80, 70);
            Assert.Equal(new[] { "stroke #FFFFFFFF 6x6 points 20,20 40,20", "stroke #FFFFFFFF 6x6 points 60,60 60,60 80,70" }, Strokes());
        }

        [Fact]
        public void AColourOrSizeChangedMidStrokeAppliesOnlyToTheNextStroke()
        {
            var pad = Box("InkPresenter ink");
            _p.Down(pad[0] + 10, pad[1] + 10);
            // The stroke begun at 10,10 keeps white at 6x6. Only the next stroke takes black at
            // 2x2.
            Pad.StrokeColor = Colors.Black;
            Pad.StrokeSize = new System.Windows.Size(2, 2);
            _p.Move(pad[0] + 20, pad[1] + 20);
            _p.Up(pad[0] + 20, pad[1] + 20);
            Draw(30, 30);
            Assert.Equal(new[] { "stroke #FFFFFFFF 6x6 points 10,10 20,20", "stroke #FF000000 2x2 points 30,30" }, Strokes());
        }
    }
}
