using System.Collections.Generic;

namespace ServerSharedCode.Highscores
{
    public class GetFacebookFriendsHighscoresRequestModel
    {
        public string FacebookId { get; set; }
        public int Highscore { get; set; }
        public List<string> FriendsIds { get; set; }
    }

    /// <summary>
    /// FriendsHighscores is ranked by highscore, highest first, and leaves out the player;
    /// PlayerPosition is the player's one-based rank among the friends and the player.
    /// </summary>
    public class GetFacebookFriendsHighscoresResponseModel
    {
        public List<HighscoreTableRecord> FriendsHighscores { get; set; }
        public int PlayerHighscore { get; set; }
        public int PlayerPosition { get; set; }
    }

    public class HighscoreTableRecord
    {
        public string FacebookId { get; set; }
        public int Highscore { get; set; }
    }

    public class SetHighscoreRequestModel
    {
        public string FacebookId { get; set; }
        public int Highscore { get; set; }
    }

    public class SetHighscoreResponseModel
    {
        public int SetValue { get; set; }
    }
}
