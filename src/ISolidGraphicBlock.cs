namespace Haplous
{
    /// <summary>
    /// A block drawn from a picture that other solid blocks collide with.
    /// </summary>
    public interface ISolidGraphicBlock : IGraphicBlock, ISolid
    {
    }
}
