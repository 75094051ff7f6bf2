using LitJson;

/// <summary>
/// The signed-in player's data, as the game server last sent it; Info is null until then.
/// </summary>
public class UserData : Singleton<UserData>
{
    public class BaseInfo
    {
        public string UserName;
        public string UID;
        public int Coins;
        public int Cash;
        public int Ticket;
        public int SalaryCount;
        public int FriendCountMax;
    }

    public class FriendsInfo
    {
        public int FriendCnt;
    }

    public BaseInfo Info;
    public FriendsInfo Friends;

    /// <summary>
    /// Takes the user object of a game server answer.
    /// </summary>
    public void Read(JsonData user)
    {
        Info = new BaseInfo
        {
            UserName = user["UserName"].ToString(),
            UID = user["UID"].ToString(),
            Coins = (int)user["Coins"],
            Cash = (int)user["Cash"],
            Ticket = (int)user["Ticket"],
            SalaryCount = (int)user["SalaryCount"],
            FriendCountMax = (int)user["FriendCountMax"]
        };
        Friends = new FriendsInfo { FriendCnt = (int)user["FriendCnt"] };
    }
}
