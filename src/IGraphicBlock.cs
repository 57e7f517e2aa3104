namespace Haplous
{
    /// <summary>
    /// A block drawn from a picture.
    /// </summary>
    public interface IGraphicBlock : IBlock, IGraphic
    {
    }
}
