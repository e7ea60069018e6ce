// Stand-in for the RootPro CAD host: the drawing model that src/cs calls, not the real product.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RootPro.RootProCAD.Geometry;

namespace RootPro.RootProCAD
{
    [System.Flags]
    public enum ShapeTypeFilters
    {
        Line = 1,
        Circle = 2
    }

    public interface Shape
    {
    }

    public interface LineShape : Shape
    {
        Point2d StartPoint { get; }
        Point2d EndPoint { get; }
    }

    public interface CircleShape : Shape
    {
        Point2d Center { get; }
        double Radius { get; }
    }

    public class LineShapeClass : LineShape
    {
        internal LineShapeClass(Point2d startPoint, Point2d endPoint)
        {
            this.StartPoint = startPoint;
            this.EndPoint = endPoint;
        }

        public Point2d StartPoint { get; }
        public Point2d EndPoint { get; }
    }

    public class CircleShapeClass : CircleShape
    {
        internal CircleShapeClass(Point2d center, double radius)
        {
            this.Center = center;
            this.Radius = radius;
        }

        public Point2d Center { get; }
        public double Radius { get; }
    }

    public class Document
    {
        public Document()
        {
            this.CurrentDrawing = new Drawing(this.UndoManager);
        }

        public UndoManager UndoManager { get; } = new UndoManager();
        public Drawing CurrentDrawing { get; }
    }

    public class Drawing
    {
        internal Drawing(UndoManager undoManager)
        {
            this.Shapes = new Shapes(undoManager);
        }

        public Shapes Shapes { get; }
    }

    /// <summary>
    /// 図面の図形です。追加した図形は開いている元に戻す単位にも記録します。
    /// </summary>
    public class Shapes : Collection<Shape>
    {
        private readonly UndoManager undoManager;

        internal Shapes(UndoManager undoManager)
        {
            this.undoManager = undoManager;
        }

        public LineShape AddLine(Point2d startPoint, Point2d endPoint)
        {
            LineShape line = new LineShapeClass(startPoint, endPoint);
            this.Add(line);
            return line;
        }

        public CircleShape AddCircle(Point2d center, double radius)
        {
            CircleShape circle = new CircleShapeClass(center, radius);
            this.Add(circle);
            return circle;
        }

        protected override void InsertItem(int index, Shape item)
        {
            base.InsertItem(index, item);
            this.undoManager.Record(item);
        }
    }

    /// <summary>
    /// BeginUndoUnit から EndUndoUnit までに追加した図形を一つの単位として持ちます。
    /// </summary>
    public class UndoManager
    {
        private List<Shape> openUnit;

        public List<List<Shape>> UndoUnits { get; } = new List<List<Shape>>();

        public void BeginUndoUnit()
        {
            this.openUnit = new List<Shape>();
        }

        public void EndUndoUnit()
        {
            this.UndoUnits.Add(this.openUnit);
            this.openUnit = null;
        }

        internal void Record(Shape shape)
        {
            this.openUnit?.Add(shape);
        }
    }
}

namespace RootPro.RootProCAD.Geometry
{
    public class Point2d
    {
        internal Point2d(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public static class Geometry
    {
        public static Point2d CreatePoint(double x, double y)
        {
            return new Point2d(x, y);
        }
    }
}
