using UnityEngine;
using BriviTec;


/// <summary>
/// Value type: assigning or passing an Opponent copies every field, so edits to a copy never reach
/// the original. Pic and oppUser are references, so copies still share the same texture and user
/// record.
/// </summary>
public struct Opponent {
	#region Vars	
	/// <summary>
	/// The Display name of the user. NOTE: not to be used as an ID in leaderboards as more than one user can exist with the same name
	/// </summary>
	public string DisplayName;

	/// <summary>
	/// The name of the user. Note: all users created by default have a different numbered set as their userID. if that userID is set as the <see cref="Name"/>, all users will have a different name.
	/// </summary>
	public string Name; /// User name CANNOT be null or empty

	/// <summary>
	/// The level of the user.
	/// </summary>
	public int Level;

	/// <summary>
	/// The amount of respect the user has
	/// </summary>
	public long Respect;

	/// <summary>
	/// The amount of defense the user has.
	/// </summary>
	public int DefenseSlots;

	/// <summary>
	/// The biggest win streak the user has had.
	/// </summary>
	public int WinStreakBest;

	/// <summary>
	/// The current win streak the user has.
	/// </summary>
	public int WinStreak;

	/// <summary>
	/// The total matches the user has won.
	/// </summary>
	public int MatchesWon;

	/// <summary>
	/// The total matches the user has lost.
	/// </summary>
	public int MatchesLost;

	/// <summary>
	/// An indicator of whether the user is a bot (no IP address) or a real user
	/// </summary>
	public bool isBot;

	/// <summary>
	/// The texture of the user picture, by default it is loaded in the background, so do not use it until the user has finished loading completely. otherwise, it will only output the pingunism image
	/// </summary>
	public Texture Pic;

	/// <summary>
	/// The server storage created for this user, CANNOT be null. This is crucial for the game engine to work properly.<br></br><h2>NOTE</h2><br></br>DO NOT save this user instance in your local code. items like <see cref="RG_User.FriendsList"/> will not persist if used more than once.
	/// </summary>
	public RG_User oppUser;
	#endregion
	#region CTOR
	/// <summary>
	/// Every field is assigned here because a struct constructor must set all fields before
	/// returning. The argument order is positional and several ints sit side by side, so swapping
	/// wsb, ws, mw or ml compiles silently. The constructor itself does not enforce the non-null
	/// rules on Name and oppUser.
	/// </summary>
	public Opponent(string dn, string n, int l, long t, int d, int wsb, int ws, int mw, int ml, Texture p, bool bt, RG_User User)
	{
		this.DisplayName = dn;
		this.Name = n;
		this.Level = l;
		this.Respect = t;
		this.DefenseSlots = d;
		this.WinStreakBest = wsb;
		this.WinStreak = ws;
		this.MatchesWon = mw;
		this.MatchesLost = ml;
		this.Pic = p;
		this.isBot = bt;
		this.oppUser = User;
	}
	#endregion
}
