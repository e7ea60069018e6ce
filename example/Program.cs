/*
 * Plays the host from the command line: it starts the add-in through its entry point, adds the two
 * argument shapes to the current drawing, and runs the 分割割付 macro. It then feeds the command the
 * macro left running the count (ID 2) and the two shapes (IDs 0 and 1), prints the drawing's
 * shapes and shuts the add-in down. The count goes in first because the tests show the division
 * running as soon as both shapes are set.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using RootPro.RootProCAD;
using RootPro.RootProCAD.Command;
using RootPro.RootProCAD.Geometry;

namespace Example
{
    /// <summary>
    /// ホストの役をして、アドインを読み込み、コマンドライン引数の 2 つの図形と分割数で分割割付を実行します。
    /// 引数: SHAPE1 SHAPE2 COUNT (図形は line:X1,Y1,X2,Y2 又は circle:X,Y,R)
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            RCAddInAllocationCS.RootProCADApplication application = new RCAddInAllocationCS.RootProCADApplication();
            ((IEntryPoint)application).FinishInitialization();

            Shapes shapes = application.ActiveDocument.CurrentDrawing.Shapes;
            Shape shape1 = AddShape(shapes, args[0]);
            Shape shape2 = AddShape(shapes, args[1]);

            application.CommandManager.RunMacroCommand("分割割付");
            Command cmd = application.CommandManager.RunningCommand;
            cmd.InputInteger(2, int.Parse(args[2], CultureInfo.InvariantCulture));
            cmd.InputShape(0, shape1);
            cmd.InputShape(1, shape2);

            // This prints the two input shapes as well as whatever the division added, in the
            // order they were added to the drawing.
            foreach (Shape shape in shapes)
            {
                LineShape line = shape as LineShape;
                if (line != null)
                {
                    Console.WriteLine(FormattableString.Invariant($"line {line.StartPoint.X},{line.StartPoint.Y} {line.EndPoint.X},{line.EndPoint.Y}"));
                }
                else
                {
                    // Anything that is not a line is cast to a circle, since AddShape only ever
                    // adds lines and circles.
                    CircleShape circle = (CircleShape)shape;
                    Console.WriteLine(FormattableString.Invariant($"circle {circle.Center.X},{circle.Center.Y} {circle.Radius}"));
                }
            }

            ((IEntryPoint)application).OnShutdown();
        }

        /// <summary>
        /// For example, "circle:10,4,5" splits at the colon into a kind and its numbers, giving a
        /// circle centred at (10,4) with radius 5. Any kind other than line is taken as a circle.
        /// Numbers parse with the invariant culture, so the dot is the decimal sign.
        /// </summary>
        private static Shape AddShape(Shapes shapes, string text)
        {
            string[] parts = text.Split(':');
            double[] values = parts[1].Split(',').Select(value => double.Parse(value, CultureInfo.InvariantCulture)).ToArray();
            if (parts[0] == "line")
                return shapes.AddLine(Geometry.CreatePoint(values[0], values[1]), Geometry.CreatePoint(values[2], values[3]));
            return shapes.AddCircle(Geometry.CreatePoint(values[0], values[1]), values[2]);
        }
    }
}
