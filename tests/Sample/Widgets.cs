using System;
using System.Collections.Generic;

namespace Sample
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NoteAttribute : Attribute
    {
        public NoteAttribute(string text, int level) { Text = text; Level = level; }
        public string Text { get; }
        public int Level { get; }
        public Type Related { get; set; }
        public object Value { get; set; }
    }

    public interface IWidget
    {
        string Name { get; }
        int Run(int count);
    }

    public enum Color : byte { Red = 1, Green = 2, Blue = 4 }

    public struct Point
    {
        public int X;
        public int Y;
    }

    public delegate void Changed(object sender, int value);

    [Note("widget", 3, Related = typeof(Point), Value = 5)]
    public class Widget : SampleRef.Shape, IWidget
    {
        private int total;

        public string Name { get { return "w"; } }

        public event Changed OnChanged;

        public int Run(int count)
        {
            int sum = 0;
            try
            {
                for (int i = 0; i < count; i++)
                {
                    if (i % 2 == 0) sum += i; else sum -= 1;
                }
            }
            catch (InvalidOperationException)
            {
                sum = -1;
            }
            finally
            {
                total += sum;
            }
            OnChanged?.Invoke(this, sum);
            return sum;
        }

        public int Last(int a, int b, int c, int d) { return d; }

        public Func<int, int> Scale(int factor)
        {
            return x => x * factor;
        }

        public IEnumerable<Point> Points(int n)
        {
            for (int i = 0; i < n; i++) yield return new Point { X = i, Y = -i };
        }

        public override double Area() { return Put(total); }

        private int Put<T>(T item) { return total; }

        public class Part
        {
            public Color Tint = Color.Green;
        }

        internal class Tally
        {
        }
    }

    public class Box<T> where T : new()
    {
        public T Item = new T();
        public List<T> Items = new List<T>();
    }

    // A second IWidget (explicitly implemented) and a generic method: for the reports and XML-doc ids;
    // its attribute boxes a char above U+7FFF.
    [Note("gadget", 1, Value = '\u8A9E')]
    public class Gadget : IWidget
    {
        string IWidget.Name { get { return "g"; } }
        int IWidget.Run(int count) { return count; }
        public void Put<T>(T item, List<T> items, int[] values, ref int count) { count++; }
    }
}

namespace Sample.Extra
{
    public static class Helper
    {
        public static string Hello() { return "hello"; }
        public static string Greet(string name) { return Hello() + ", " + name; }
    }
}
