namespace SampleRef
{
    // The base class that the sample assembly derives from, so its TypeRef resolves here.
    public class Shape
    {
        public virtual double Area() { return 0; }
    }
}
