namespace ServerSharedCode.ProgressSaving
{
    public class GetGameProgressRequestModel
    {
        public string FacebookId { get; set; }
    }

    /// <summary>
    /// GameProgress is null or empty when nothing was saved for the player.
    /// </summary>
    public class GetGameProgressResponseModel
    {
        public byte[] GameProgress { get; set; }
    }

    public class SetGameProgressRequestModel
    {
        public string FacebookId { get; set; }
        public byte[] GameProgress { get; set; }
    }

    public class SetGameProgressResponseModel
    {
        public bool IsSucceeded { get; set; }
    }
}
