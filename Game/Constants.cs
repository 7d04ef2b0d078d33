/// <summary>
/// Holds the shared enums and the static Constants class of string and number values that the rest
/// of the program refers to. Only declarations appear here, and no code reads or changes any value.
/// Every Constants member is const, so its value is copied into each place that uses it when that
/// code is compiled. Enums without explicit values number their members from zero in declaration
/// order. PlayerColor and TileType set their numbers explicitly.
/// </summary>
public enum GameType
{
	SinglePlayer,
	MultiPlayer,
	PlayWithFriends
}

public enum PathDirection
{
	FORWARD,
	BACKWARD
}

public enum PlayerColor
{
    /// <summary>
    /// Members are listed from 3 down to 0, so declaration order is the reverse of numeric order:
    /// casting RED gives 0 and BLUE gives 3, and default(PlayerColor) is RED.
    /// </summary>
    BLUE = 3,
    YELLOW = 2,
    GREEN = 1,
    RED = 0
}

public enum TileType
{
    /// <summary>
    /// Numbering starts at 1, so default(TileType) is 0, which matches no named member.
    /// </summary>
    NORMAL = 1,
    SAFE = 2,
    HOME = 3,
    YARD_SLOT = 4,
    Home_COLUMN = 5,
}

public enum MoveType
{
	/// <summary>
	/// NONE is 0, so an unassigned MoveType reads as NONE.
	/// </summary>
	NONE,
	HOP,
	SLIDE,	
}

public enum RoomType
{
	Create,
	Join
}

public enum ShareType
{
	ShareApp,
	ShareRoomCode
}

public enum Strings
{
	/// <summary>
	/// Members are numbered 0 to 3 in order, so inserting a member earlier in the list shifts the
	/// number of every member after it.
	/// </summary>
	DEFAULTTEXT,
	SAMPLE_TEXT1,
	SAMPLE_TEXT2,
	GAMEOVER,
}

public static class Constants
{
	/// <summary>
	/// Typed long, as is SINGLE_PLAYER_WIN, so assigning either to an int needs an explicit cast.
	/// </summary>
	public const long WAIT_TIME = 10000;

	/// <summary>
	/// String equality with == in C# is ordinal and case-sensitive, so any text compared against
	/// these values must match them exactly.
	/// </summary>
	public const string TAG_GAMEROOM = "GameRoom";
	public const string TAG_GAMEDATA = "GameData";
	public const string TAG_LOADPREFERENCES = "LoadPreferences";
	public const string TAG_HOMESCREENPANEL = "HomeScreenPanel";
	public const string TAG_SCREENMANAGER = "ScreenManager";
	public const string TAG_BUDDIESPANEL = "BuddiesPanel";
	public const string TAG_CHALLENGEPANEL = "ChallengePanel";
	public const string TAG_CHALLENGEMANAGER = "ChallengeManager";

	/// <summary>
	/// The value, not the constant's name, is the text that a lookup receives.
	/// </summary>
	public const string HOME_SCENE = "HomeScene";
	public const string GAME_SELECTION_SCENE = "GameSelectionScene";
	public const string PLAYER_MATCHING_SCENE = "PlayerMatchingScene";
	public const string SHOOTER_GAME_SCENE = "ShooterGameScene";
	public const string SHOOTER_HOME_SCENE = "ShooterHomeScene";
	public const string GAME_SCENE = "GameScene";

	public const string P1 = "KEY_PART_1_PLACEHOLDER";
	public const string P2 = "KEY_PART_2_PLACEHOLDER";
	public const string P3 = "KEY_PART_3_PLACEHOLDER";
	public const string P4 = "KEY_PART_4_PLACEHOLDER";

	public const long SINGLE_PLAYER_WIN = 500;

	/// <summary>
	/// Most SERVER_ values are short lowercase keys such as "n" and "cid", while action names such
	/// as "JOIN" and "MOVE" are uppercase. SERVER_DISCONNECT and STOMP_DISCONNECT share the text
	/// "DISCONNECT".
	/// </summary>
	public const string SERVER_TYPE = "TYPE";
	public const string SERVER_NAME = "n";
	public const string SERVER_PAYLOAD = "p";
	public const string SERVER_IMAGEURL = "i";
	public const string SERVER_MESSAGEID = "m";
	public const string SERVER_CONNECTIONID = "cid";
	public const string SERVER_FEE = "fee";
	public const string SERVER_PAWNSCAPTURED = "pc";
	public const string SERVER_WINVSCOMPUTER = "wc";
	public const string SERVER_WINVSMULTIPLAYER = "wm";
	public const string SERVER_4P = "4P";
	public const string SERVER_PRIVATE = "private";
	public const string SERVER_LEVEL = "lvl";
	public const string SERVER_XP = "xp";
	public const string SERVER_SPINNUMBER = "sn";
	public const string SERVER_LASTSPINNUMBER = "ls";
	public const string SERVER_NUMBER = "num";
	public const string SERVER_LASTMOVEDPAWN = "lmp";
	public const string SERVER_TIER = "tier";
	public const string SERVER_PAWNS = "pawns";
	public const string SERVER_CHIPS = "c";
	public const string SERVER_RDSID = "rdsid";
	public const string SERVER_COLOR = "col";
	public const string SERVER_PLAYERORDER = "order";
	public const string SERVER_SERVER = "SERVER";
	public const string SERVER_ROOMID = "RID";
	public const string SERVER_DU = "du";
	public const string SERVER_TDU = "tdu";
	public const string SERVER_TS = "ts";
	public const string SERVER_MSGID = "msgid";
	public const string SERVER_ROOMMSGID = "rmsgid";
	public const string SERVER_BEGIN = "BEGIN";
	public const string SERVER_ACTION = "ACTION";
	public const string SERVER_TOKEN = "token";
	public const string SERVER_LASTTOKEN = "lt";
	public const string SERVER_ADD = "ADD";
	public const string SERVER_DEL = "DEL";
	public const string SERVER_JOIN = "JOIN";
	public const string SERVER_START = "START";
	public const string SERVER_SPIN = "SPIN";
	public const string SERVER_MOVE = "MOVE";
	public const string SERVER_CHAT = "CHAT";
	public const string SERVER_NOTFOUND = "NOTFOUND";
	public const string SERVER_CHATTEXT = "text";
	public const string SERVER_CHATEMOJI = "emoji";
	public const string SERVER_CHATTYPE = "type";
	public const string SERVER_DISCONNECT = "DISCONNECT";
	public const string SERVER_JOINED = "JOINED";

	// STOMP
	public const string STOMP_CONNECT = "CONNECT";
	/// <summary>
	/// These are the command names of the STOMP messaging protocol, written in upper case exactly
	/// as frames carry them.
	/// </summary>
	public const string STOMP_SEND = "SEND";
	public const string STOMP_SUBSCRIBE = "SUBSCRIBE";
	public const string STOMP_UNSUBSCRIBE = "UNSUBSCRIBE";
	public const string STOMP_DISCONNECT = "DISCONNECT";
	public const string STOMP_ACK = "ACK";
	public const string STOMP_NACK = "NACK";
	/// <summary>
	/// CONNECTED, ERROR and MESSAGE are commands a STOMP server sends, while the ones above are
	/// sent by a client.
	/// </summary>
	public const string STOMP_CONNECTED = "CONNECTED";
	public const string STOMP_ERROR = "ERROR";
	public const string STOMP_MESSAGE = "MESSAGE";
}
