namespace GarteRio.Model
{
    /// <summary>
    /// 读写操作类型
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// Explicit values keep integer casts fixed: Read is 0 and Write is 1.
        /// </summary>
        Read = 0,
        Write = 1
    }
}
