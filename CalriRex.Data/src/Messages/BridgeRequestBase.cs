namespace CalriRex.Data.Messages
{
    /// <summary>
    /// A request that crosses the bridge, carrying its payload as Model.
    /// </summary>
    public abstract class BridgeRequestBase
    {
        public object Model { get; set; }
    }
}
