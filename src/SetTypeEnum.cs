namespace Mandelbrot
{
    /// <summary>
    /// Which set an image shows; NONE means no set is chosen and nothing is computed or coloured.
    /// </summary>
    public enum SetTypeEnum
    {
        NONE,
        MANDELBROT,
        JULIA
    }
}
