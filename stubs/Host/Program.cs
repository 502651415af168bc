// Stand-in for the browser: loads the page into the plug-in stand-in, reads the user's actions from standard input, one
// a line (resize W H, down X Y, move X Y, up X Y, click X Y, show), and prints the screen at the end.
using System.Globalization;
using System.Windows.Interop;

var plugin = new Plugin(args[0]);
var number = 0;
for (string line; (line = Console.ReadLine()) != null;)
{
    number++;
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    double Number(int i) => double.Parse(words[i], CultureInfo.InvariantCulture);
    try
    {
        switch (words[0])
        {
            case "resize": plugin.Resize(Number(1), Number(2)); break;
            case "down": plugin.Down(Number(1), Number(2)); break;
            case "move": plugin.Move(Number(1), Number(2)); break;
            case "up": plugin.Up(Number(1), Number(2)); break;
            case "click": plugin.Click(Number(1), Number(2)); break;
            case "show": Console.Write(plugin.Screen()); break;
            default: throw new FormatException();
        }
    }
    catch (Exception e) when (e is FormatException or IndexOutOfRangeException)
    {
        Console.Error.WriteLine($"line {number}: cannot read \"{line}\"");
    }
}
Console.Write(plugin.Screen());
