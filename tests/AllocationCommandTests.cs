/*
 * Exercises the allocation add-in against the stubbed host. xUnit builds a fresh instance for each
 * test, so every test starts with an add-in started the way the host starts it, the 分割割付 macro
 * already run and its running command held. A test adds its own shapes to the drawing, then plays
 * the user with InputShape on IDs 0 and 1 and InputInteger on ID 2. It reads the results back from
 * the drawing's shapes and undo units. Any forms the add-in opens during input are closed and
 * counted by a timer, so a test never waits on one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using RootPro.RootProCAD;
using RootPro.RootProCAD.Command;
using RootPro.RootProCAD.Geometry;
using Xunit;

namespace RCAddInAllocationCS.Tests
{
    public class AllocationCommandTests
    {
        private readonly RootProCADApplication application = new RootProCADApplication();
        private readonly Shapes shapes;
        private readonly Command cmd;

        // ホストと同じようにアドインを開始し、マクロ 分割割付 を実行する。
        public AllocationCommandTests()
        {
            ((IEntryPoint)this.application).FinishInitialization();
            this.shapes = this.application.ActiveDocument.CurrentDrawing.Shapes;
            // RunningCommand is set only by ExecuteCommand, so it can only be read after the macro
            // has run.
            this.application.CommandManager.RunMacroCommand("分割割付");
            this.cmd = this.application.CommandManager.RunningCommand;
        }

        private LineShape Line(double x1, double y1, double x2, double y2)
        {
            return this.shapes.AddLine(Geometry.CreatePoint(x1, y1), Geometry.CreatePoint(x2, y2));
        }

        private CircleShape Circle(double x, double y, double r)
        {
            return this.shapes.AddCircle(Geometry.CreatePoint(x, y), r);
        }

        // 入力中に開いたメッセージ ボックスを閉じ、その数を返す。
        private static int MessagesShown(Action input)
        {
            int shown = 0;
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    // ToList copies the open forms first, since closing one removes it from
                    // Application.OpenForms during the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        shown++;
                        form.Close();
                    }
                };
                timer.Start();
                input();
            }
            return shown;
        }

        [Fact]
        public void LoadingRegistersMacroAndCommandAndUnloadingRemovesThem()
        {
            // The command must offer these three groups in this order, with the count starting at
            // 2.
            Assert.Equal(new[] { "図形 1", "図形 2", "分割数" }, this.cmd.ParameterGroups.Select(group => group.Name));
            Assert.Equal(2, ((IntegerParameterItem)this.cmd.GetParameterItemByID(2)).Value);

            ((IEntryPoint)this.application).OnShutdown();

            // After shutdown, the macro and the command must both be gone; the stub's dictionaries
            // throw KeyNotFoundException for a name they don't hold.
            Assert.Throws<KeyNotFoundException>(() => this.application.CommandManager.RunMacroCommand("分割割付"));
            Assert.Throws<KeyNotFoundException>(() => this.application.CommandManager.ExecuteCommand("RootPro.AddIn.AllocationCommand"));
        }

        [Fact]
        public void TwoLinesDrawnOppositeWaysAreDividedInOneUndoUnit()
        {
            LineShape line1 = this.Line(0, 0, 10, 0);
            LineShape line2 = this.Line(10, 10, 0, 10);

            this.cmd.InputInteger(2, 4);
            this.cmd.InputShape(0, line1);
            this.cmd.InputShape(1, line2);

            // Skip(2) drops the two input lines, leaving only what the division added.
            List<LineShape> added = this.shapes.Skip(2).Cast<LineShape>().ToList();
            Assert.Equal(new[] { 2.5, 5, 7.5 }, added.Select(line => line.StartPoint.Y));
            Assert.All(added, line => Assert.Equal(Tuple.Create(0.0, 10.0, line.StartPoint.Y), Tuple.Create(line.StartPoint.X, line.EndPoint.X, line.EndPoint.Y)));
            // The input lines were added with no unit open, so the stub doesn't record them, and
            // the added lines must form the only undo unit.
            Assert.Equal(added, Assert.Single(this.application.ActiveDocument.UndoManager.UndoUnits));
            // After a division both shape slots are emptied, while the count keeps its value of 4.
            Assert.True(((ShapeParameterItem)this.cmd.GetParameterItemByID(0)).IsEmpty);
            Assert.True(((ShapeParameterItem)this.cmd.GetParameterItemByID(1)).IsEmpty);
            Assert.Equal(4, ((IntegerParameterItem)this.cmd.GetParameterItemByID(2)).Value);
        }

        [Fact]
        public void TwoCirclesAreDividedAtTheirCentresAndRadii()
        {
            // With the default count of 2, the one added circle lies halfway between the two:
            // centre ((0+10)/2, (0+4)/2) = (5,2) and radius (1+5)/2 = 3.
            this.cmd.InputShape(0, this.Circle(0, 0, 1));
            this.cmd.InputShape(1, this.Circle(10, 4, 5));

            CircleShape circle = (CircleShape)Assert.Single(this.shapes.Skip(2));
            Assert.Equal(Tuple.Create(5.0, 2.0, 3.0), Tuple.Create(circle.Center.X, circle.Center.Y, circle.Radius));
        }

        [Fact]
        public void SecondShapeMustHaveTheTypeOfTheFirst()
        {
            this.cmd.InputShape(0, this.Line(0, 0, 10, 0));

            // Once shape 1 is a line, a circle for shape 2 is expected to be refused silently by
            // the stub's ShapeTypeFilter check, leaving the slot empty.
            Assert.Equal(0, MessagesShown(() => Assert.False(this.cmd.InputShape(1, this.Circle(0, 0, 1)))));
            Assert.True(((ShapeParameterItem)this.cmd.GetParameterItemByID(1)).IsEmpty);
            Assert.True(this.cmd.InputShape(1, this.Line(0, 10, 10, 10)));
        }

        [Fact]
        public void OutOfRangeCountAndDifferentTypesShowAMessageAndDrawNothing()
        {
            LineShape line1 = this.Line(0, 0, 10, 0);
            LineShape line2 = this.Line(0, 10, 10, 10);
            CircleShape circle = this.Circle(0, 0, 1);

            this.cmd.InputInteger(2, 101);
            this.cmd.InputShape(0, line1);
            // A count of 101 is refused with one message when the second shape arrives. The
            // drawing keeps only the test's three shapes.
            Assert.Equal(1, MessagesShown(() => this.cmd.InputShape(1, line2)));
            Assert.Equal(3, this.shapes.Count);

            // With both shapes still set, a valid count of 3 divides without a message, adding 2
            // lines: 3 + 2 = 5.
            Assert.Equal(0, MessagesShown(() => this.cmd.InputInteger(2, 3)));
            Assert.Equal(5, this.shapes.Count);

            this.cmd.InputInteger(2, 1);
            this.cmd.InputShape(0, line1);
            // A count of 1 is refused too. A circle for shape 1 while shape 2 holds a line then
            // gives a message, not the silent refusal seen for shape 2.
            Assert.Equal(1, MessagesShown(() => this.cmd.InputShape(1, line2)));
            Assert.Equal(1, MessagesShown(() => this.cmd.InputShape(0, circle)));
            Assert.Equal(5, this.shapes.Count);
        }

        [Fact]
        public void RunningTheCommandAgainHandlesEachInputOnce()
        {
            // Running the macro a second time must not double the handling. The count of 0 gives
            // exactly one message, and the later count of 2 adds one line: 2 + 1 = 3.
            this.application.CommandManager.RunMacroCommand("分割割付");

            this.cmd.InputInteger(2, 0);
            this.cmd.InputShape(0, this.Line(0, 0, 10, 0));
            Assert.Equal(1, MessagesShown(() => this.cmd.InputShape(1, this.Line(0, 10, 10, 10))));
            this.cmd.InputInteger(2, 2);

            Assert.Equal(3, this.shapes.Count);
        }
    }
}
