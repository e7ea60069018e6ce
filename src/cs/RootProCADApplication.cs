/*
 * Registers a command with the host CAD application at startup and removes it at shutdown. The
 * command asks for two shapes of the same kind, either lines or circles, and a division count.
 * While the command runs, each parameter edit narrows the other shape picker to the chosen kind.
 * Once both shapes and the count are set, it draws the evenly spaced shapes between them as one
 * undo step, then clears both shape picks for the next pair.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using RootPro.RootProCAD;
using RootPro.RootProCAD.Command;
using RootPro.RootProCAD.Geometry;

namespace RCAddInAllocationCS
{
    public partial class RootProCADApplication
    {
        /// <summary>
        /// Key used to register, execute and remove the command; startup, the macro callback and
        /// shutdown must all use this same string.
        /// </summary>
        private string AllocationCommandName = "RootPro.AddIn.AllocationCommand";

        #region VSTO で生成されたコード

        /// <summary>
        /// デザイナーのサポートに必要なメソッドです。
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InternalStartup()
        {
            // InternalStartup runs from FinishInitialization before the Startup event is raised,
            // so these handlers are attached in time to receive it.
            this.Startup += new System.EventHandler(RootProCADApplication_Startup);
            this.Shutdown += new System.EventHandler(RootProCADApplication_Shutdown);
        }
        
        #endregion

        private void RootProCADApplication_Startup(object sender, System.EventArgs e)
        {
            // The macro entry only forwards to the parameterless CreateAllocationShape, which runs
            // the command registered just below by its key.
            CommandManager.AddMacroCommand("分割割付", new MacroCommandCallback(this.CreateAllocationShape));
           
            Command cmd = CommandManager.AddCommand(this.AllocationCommandName, "分割割付");

            // 図形選択
            for (int i = 0; i < 2; i++)
            {
                // IDs 0 and 1 hold the two shapes; command_ParameterChanged reads them back by
                // these IDs, so the numbers must stay in step.
                CommandParameterGroup group = cmd.ParameterGroups.Add(ParameterItemType.Shape, i, "図形 " + (i + 1));
                ShapeParameterItem item = (ShapeParameterItem)group.CurrentItem;
                // Both pickers start open to lines or circles; command_ParameterChanged narrows
                // one of them once the other is chosen.
                item.ShapeTypeFilter = RootPro.RootProCAD.ShapeTypeFilters.Line | RootPro.RootProCAD.ShapeTypeFilters.Circle;
                item.Description = "線分、又は円を指定します。同じ図形タイプを選択する必要があります。";
            }

            //分割数
            cmd.ParameterGroups.Add(ParameterItemType.Integer, 2, "分割数");
            // ID 2 is the division count, read again by this ID when the shapes are drawn; the
            // default 2 yields one shape halfway between the pair.
            IntegerParameterItem countItem = (IntegerParameterItem)cmd.GetParameterItemByID(2);
            countItem.Description = "分割数を設定します。（ 2 ～ 100 )";
            countItem.Value = 2;
            countItem.ValueSaveMode = ParameterValueSaveMode.Session;

            // ParameterChanged is subscribed in Begin and unsubscribed in End, so edits reach the
            // drawing logic only while the command is running.
            cmd.Begin += new CommandBeginEventHandler(command_Begin);
            cmd.End += new EventHandler(command_End);
         }

        private void RootProCADApplication_Shutdown(object sender, System.EventArgs e)
        {
            // Undoes both registrations made at startup: the macro by its callback and the command
            // by its key.
            CommandManager.RemoveMacroCommand(new MacroCommandCallback(this.CreateAllocationShape));
            CommandManager.RemoveCommand(this.AllocationCommandName);
        }

        private void CreateAllocationShape()
        {
            CommandManager.ExecuteCommand(this.AllocationCommandName);
        }

        private void command_Begin(object sender, CommandBeginEventArgs e)
        {
            Command cmd = (Command)sender;
            cmd.ParameterChanged += new CommandParameterChangedEventHandler(command_ParameterChanged);
        }

        private void command_End(object sender, EventArgs e)
        {
            Command cmd = (Command)sender;
            cmd.ParameterChanged -= new CommandParameterChangedEventHandler(command_ParameterChanged);
        }

        /// <summary>
        /// Runs after each parameter edit. With one shape chosen it narrows the other picker to
        /// that kind; with both chosen and a count set it validates and draws; with neither chosen
        /// it reopens both pickers.
        /// </summary>
        private void command_ParameterChanged(object sender, CommandParameterChangedEventArgs e)
        {
            // 作図対象の図面
            Document doc = this.ActiveDocument;

            Command cmd = (Command)sender;

            ShapeParameterItem shape1Item = (ShapeParameterItem)cmd.GetParameterItemByID(0);
            ShapeParameterItem shape2Item = (ShapeParameterItem)cmd.GetParameterItemByID(1);
            
            //Shape入力時
            if (!shape1Item.IsEmpty)
            {
                Shape shape1 = shape1Item.Shape.Shape;
                // Anything that is not a LineShape is treated as a circle, the only other kind the
                // startup filter admits.
                if (shape2Item.IsEmpty)
                {
                    if (shape1 is LineShape)
                        shape2Item.ShapeTypeFilter = ShapeTypeFilters.Line;
                    else
                        shape2Item.ShapeTypeFilter = ShapeTypeFilters.Circle;
                }
                else
                {
                    Shape shape2 = shape2Item.Shape.Shape;
                    // On a mismatch only the message is shown: nothing is drawn and both picks
                    // stay as they are.
                    if (shape1.GetType() != shape2.GetType())
                    {
                        System.Windows.Forms.MessageBox.Show("同じタイプの図形を選択してください");
                        return;
                    }

                    // 分割数入力時
                    IntegerParameterItem countItem = (IntegerParameterItem)cmd.GetParameterItemByID(2); //入力中の分割数

                    // With no count yet, nothing happens; entering one raises this handler again,
                    // and drawing proceeds then.
                    if (!countItem.IsEmpty)
                    {
                        int dividCount = countItem.Value;

                        //入力check
                        if (dividCount < 2 || dividCount > 100)
                        {
                            // The range matches the parameter's description text; a count outside
                            // it draws nothing.
                            System.Windows.Forms.MessageBox.Show("分割数は 2 ～ 100 の範囲を指定してください。");
                            return;
                        }

                        //入力後処理
                        doc.UndoManager.BeginUndoUnit();

                        Stopwatch sw = new Stopwatch(); // 経過時間計算用
                        sw.Start();

                        // Runs inside the undo unit opened above, so a single undo removes every
                        // shape drawn in this pass.
                        this.CreateAllocationShape(shape1, shape2 , dividCount);

                        // イベントハンドラーの登録を一時解除する
                        cmd.ParameterChanged -= new CommandParameterChangedEventHandler(command_ParameterChanged);

                        // パラメーターを初期化する。
                        shape1Item.SetEmpty();
                        // The handler is detached while clearing, so any ParameterChanged raised
                        // by SetEmpty does not re-enter this method with the undo unit still open.
                        // The count is kept for the next pair.
                        shape2Item.SetEmpty();

                        // イベントハンドラーの登録を再登録する
                        cmd.ParameterChanged += new CommandParameterChangedEventHandler(command_ParameterChanged);

                        sw.Stop();
                        doc.UndoManager.EndUndoUnit();

                        // 経過時間を DebugView に表示する。
                        Trace.WriteLine("処理時間 " + sw.ElapsedMilliseconds + " (msec)");
                        // Elapsed milliseconds go to the trace listeners.
                        Trace.Flush();
                    }
                }
            }
            else
            {
                if (!shape2Item.IsEmpty)
                {
                    Shape shape2 = shape2Item.Shape.Shape;
                    if (shape2 is LineShape)
                        shape1Item.ShapeTypeFilter = ShapeTypeFilters.Line;
                    else
                        shape1Item.ShapeTypeFilter = ShapeTypeFilters.Circle;
                }
                else
                {
                    // With neither shape chosen, both pickers accept lines or circles again.
                    shape1Item.ShapeTypeFilter = ShapeTypeFilters.Circle | ShapeTypeFilters.Line;
                    shape2Item.ShapeTypeFilter = ShapeTypeFilters.Circle | ShapeTypeFilters.Line;
                }
            }

        }


        /// <summary>
        /// Draws dividCount − 1 shapes at fractions (i+1)/dividCount between the two given shapes,
        /// so the given shapes themselves are not redrawn. New shapes go into the active document's
        /// current drawing.
        /// </summary>
        private void CreateAllocationShape(Shape shape1, Shape shape2, int dividCount)
        {

            // 作図対象の図面
            Document doc = this.ActiveDocument;
            Drawing drw = doc.CurrentDrawing;
            // The kind is chosen from the runtime class name of shape1 alone, since the caller has
            // already checked that shape2 has the same type; a type matching neither name draws
            // nothing.
            Type tp = shape1.GetType();

            // 2つの図形が円の場合
            if (tp.Name == "CircleShapeClass")
            {   
                //円のCast
                CircleShape circle1 = (CircleShape)shape1;
                CircleShape circle2 = (CircleShape)shape2;
                for (int i = 0; i < (dividCount - 1); i++)
                {
                    // 新しい半径(内分点)
                    double x = circle1.Center.X + (circle2.Center.X - circle1.Center.X) * (i + 1) / dividCount;
                    double y = circle1.Center.Y + (circle2.Center.Y - circle1.Center.Y) * (i + 1) / dividCount;
                    // Example: circles centred at (0,0) with radius 10 and at (30,0) with radius
                    // 40, count 3, give centres x=10 with r=20 and x=20 with r=30.
                    double r = circle1.Radius + (circle2.Radius - circle1.Radius) * (i + 1) / dividCount;
                    // 図形を作成
                    Point2d center = Geometry.CreatePoint(x, y);
                    drw.Shapes.AddCircle(center, r);
                }
            }
            else if (tp.Name == "LineShapeClass")
            {
                //線分のCast
                LineShape line1 = (LineShape)shape1;
                LineShape line2 = (LineShape)shape2;
                double x1 = line1.StartPoint.X;
                double y1 = line1.StartPoint.Y;
                double x2 = line1.EndPoint.X;
                double y2 = line1.EndPoint.Y;
                double x3 = line2.StartPoint.X;
                double y3 = line2.StartPoint.Y;
                double x4 = line2.EndPoint.X;
                double y4 = line2.EndPoint.Y;
                // Each angle is the Math.Atan2 direction of the line from its start to its end,
                // between −π and π.
                double deg12 = GetAngle(x1,y1,x2,y2);
                double deg34 = GetAngle(x3, y3, x4, y4);
                Trace.WriteLine((deg12 * 180/Math.PI).ToString("0.0")+"-"+ (deg34 * 180 / Math.PI).ToString("0.0"));
                Trace.Flush();

                //点の方向を揃える。
                if (Math.Abs(deg34 - deg12) >Math.PI/2 && Math.Abs(deg34 - deg12) < Math.PI * 1.5)
                {
                   // Directions more than 90° apart mean line2 runs against line1, so its ends are
                   // swapped. The 1.5π bound covers wrap-around: 170° and −170° differ numerically
                   // by 340° but point almost the same way, so no swap is made. Example: line1
                   // (0,0)→(10,0) and line2 (10,5)→(0,5) have angles 0 and π; after the swap,
                   // count 2 gives (0,2.5)→(10,2.5), whereas without it both ends would be
                   // (5,2.5).
                   x3 = line2.EndPoint.X;
                   y3 = line2.EndPoint.Y;
                   x4 = line2.StartPoint.X;
                   y4 = line2.StartPoint.Y;
                   
                }

                for (int i = 0; i < (dividCount - 1); i++)
                {
                    // 新規の始点(内分点)
                    double x = x1 + (x3 - x1) * (i + 1) / dividCount;
                    // Start points step from line1's start toward line2's start, which may be the
                    // swapped end.
                    double y = y1 + (y3 - y1) * (i + 1) / dividCount;
                    // 新規の終点(内分点)
                    double x_e = x2 + (x4 - x2) * (i + 1) / dividCount;
                    // End points step the same way between the two end points, so each new line
                    // joins points at the same fraction.
                    double y_e = y2 + (y4 - y2) * (i + 1) / dividCount;
                    // 図形を作成
                    Point2d sPoint = Geometry.CreatePoint(x, y);
                    Point2d ePoint = Geometry.CreatePoint(x_e, y_e);
                    drw.Shapes.AddLine(sPoint, ePoint);
                }


            }
            


        }

        /// <summary>
        /// 線の角度を求める
        /// </summary>
        private double GetAngle(double x1,double y1, double x2, double y2)
        {
            double xd = x2 - x1;
            double yd = y2 - y1;
            // Direction of the vector from the first point to the second; for example (0,0)→(0,5)
            // gives π/2 and (0,0)→(−5,0) gives π.
            double deg = Math.Atan2(yd,xd);
            if (xd >= 0)
            {
                //x,y正
                if (yd >= 0)
                { if (deg > Math.PI / 2)
                     deg = deg - Math.PI;
                    else if (deg < 0)
                    deg = deg + Math.PI;
                }
                //x正,y負
                else
                {
                    if (deg > Math.PI / 2)
                        deg = deg - Math.PI;
                }
            }
            else
            {
                //x負,y正
                if (yd >= 0)
                {
                    if (deg <= Math.PI / 2)
                        deg = deg + Math.PI;
                }
                //x,y負
                else
                {
                    if (deg > 0)
                        deg = deg - Math.PI;
                }
            }
            // Callers use only the difference of two results, to decide whether the lines point in
            // roughly opposite directions.
            return deg;
        }
    }
}
