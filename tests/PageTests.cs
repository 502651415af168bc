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
        readonly Plugin _p = Start();

        static Plugin Start()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "src/Page.xaml")))
                dir = Path.GetDirectoryName(dir);
            return new Plugin(Path.Combine(dir, "src/Page.xaml"));
        }

        string Screen => _p.Screen();

        List<string> Lines(string what) => Screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(what + " ")).ToList();

        /// <summary>X, Y, width and height of the nth screen line that starts with the given words.</summary>
        double[] Box(string what, int n = 0)
        {
            var m = Regex.Match(Lines(what)[n], @" at (\S+),(\S+) size (\S+)x(\S+)");
            return m.Groups.Values.Skip(1).Select(g => double.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();
        }

        UCColorPalette Palette => (UCColorPalette)_p.Page.FindName("_oPalette");
        UCColorBrushSize BrushSize => (UCColorBrushSize)_p.Page.FindName("_oBrushSize");
        HFSlider Slider => (HFSlider)typeof(UCColorBrushSize).GetField("_oSizeSlider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(BrushSize);
        UCInk Pad => (UCInk)((Canvas)_p.Page.FindName("cvEditor")).Children.Single();

        [Fact]
        public void StartFillsThePaletteSetsTheBrushAndPutsOnePadInTheEditor()
        {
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
    }
}
