/*
 * Holds the default gradient and offset constants, 1 and 0.
 */
namespace SolvoTra.IOLink.IODD.Helper
{
    public static class Constants
    {
        public const decimal DefaultGradient = 1M;
        public const decimal DefaultOffset = 0M;
    }
}
