/*
 * Builds and drives the NGUI view of one node on an episode path map. InitNode runs once to create
 * the child item, the first squad slot and the first connecting line, then hides the node.
 * EnableNode fills a pooled node from an EpisodeNode: requirement or ability panel, the content
 * widget for its node type, opponent squads, connecting lines, cost label and position.
 * DisableNode empties it again for reuse. UpdateNode then changes its status, either instantly or
 * through a coroutine, and other public calls animate path progress, flip the content widget to
 * the requirement or ability panel, and show co-op players, giant opponent health and an event
 * countdown. EnableNode must run before any status call, because those read _nodeData, _type and
 * the lines it set up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BriviTec;
using UnityEngine;

/// <summary>
/// PURPOSE: Episode node container and event handler for node interaction
/// </summary>
public class PanelMenuNodeSelectObject : MonoBehaviour
{
	#region VARIABLES

	private const int INIT_COOP_PLAYERS = 5;

	private const float TIME_CYCLE = 0.75f;

	/// <summary>
	/// Node widths set the button collider width and the x step to the next node on a linear path.
	/// A tag fight uses WIDTH_TAG once per active squad, so two squads give 512 and three give 768.
	/// </summary>
	private const float WIDTH_DEFAULT = 512.0f;
	private const float WIDTH_TAG = 256.0f;
	private const float WIDTH_GIANT = 576.0f;

	/// <summary>
	/// Starting x of the co-op widget. EnableNodeFight moves it further left by OFFSET_COOP_FIGHT
	/// per tag squad or by OFFSET_COOP_GIANT for a giant. For example, three tag squads give -192 +
	/// 3 * -48 = -336, and a giant gives -240.
	/// </summary>
	private const float OFFSET_COOP = -192.0f;

	private const float OFFSET_COOP_FIGHT = -48.0f;
	private const float OFFSET_COOP_GIANT = -48.0f;

	/// <summary>
	/// HighlightNode picks between these two node sprites according to status.
	/// </summary>
	private const string SPRITE_NODE_ACTIVE = "NodeActive";
	private const string SPRITE_NODE_INACTIVE = "NodeInactive";

	/// <summary>
	/// An empty node shows SPRITE_GATE_INACTIVE only while COMPLETED, and SPRITE_GATE_ACTIVE in
	/// every other status.
	/// </summary>
	private const string SPRITE_GATE_ACTIVE = "IconLock";
	private const string SPRITE_GATE_INACTIVE = "IconLockOpen";

	private const string SPRITE_DQ = "MatchDQ";
	private const string SPRITE_RUMBLE = "MatchRoyalRumble";
	private const string SPRITE_TAG = "MatchTag";
	private const string SPRITE_HANDICAP = "MatchHandicap";

	/// <summary>
	/// ValidateRequirements swaps the requirement background between these two sprites.
	/// </summary>
	private const string SPRITE_REQBKG_VALID = "NodeGate";
	private const string SPRITE_REQBKG_INVALID = "NodeGateRed";

	[Header("Base")]
	public GameObject objLine;
	public GameObject objButton;
	public GameObject objScale;
	public GameObject objMarker;
	public ParticleSpawnner vfxComplete;

	[Header("Node")]
	public UISprite spriteNode;
	public UISprite spriteNodeGlow;
	public UILabel labelNode;

	[Header("Item")]
	public UIWidget widgetItem;

	[Header("Fight")]
	public UIWidget widgetFight;
	public UIGrid gridFight;

	public PanelMenuNodeSelectBadgeObject badgeMatch;
	public PanelMenuNodeSelectBadgeObject badgeFight;
	public UISprite spriteFightTitle;

	[Header("Choice")]
	public UIWidget widgetChoice;
	public UISprite spriteChoiceBkg;
	public UISprite spriteChoice;

	[Header("Gate")]
	public UIWidget widgetGate;
	public UISprite spriteGateBkg;
	public UISprite spriteGate;

	[Header("Requirement")]
	public UIWidget widgetRequirement;
	public UISprite spriteRequirementBkg;
	public GameObject objRequirement;
	public GameObject objRequirementCharacter;
	public UITexture textureRequirementCharacter;
	public UIGrid gridRequirementStars;
	public UISprite[] spriteRequirementStars;
	public UISprite spriteRequirementHero;
	public GameObject objRequirementSprite;
	public UISprite spriteRequirement;
	public UISprite spriteRequirementAlt;

	[Header("Ability")]
	public UIWidget widgetAbility;
	public GameObject objAbility;
	public UISprite spriteAbilityBkg;
	public UISprite spriteAbility;

	[Header("Co-op")]
	public UIWidget widgetCoop;
	public UISprite[] spriteCoopBkg;
	public UISprite spriteCoop;
	public UITexture textureCoop;
	public GameObject objCoopCount;
	public UISprite spriteCoopCount;
	public UILabel labelCoopCount;
	public UILabel labelUserName;
	public UILabel labelTimeRemaining;

	/// <summary>
	/// True when the fight shows one giant opponent instead of a row of squads. It is set by
	/// EnableNodeFight and selects the 1.125 rather than 1.25 highlight scale, and which squad
	/// objects UpdateNodeType refreshes.
	/// </summary>
	private bool squadGiantActive = false;

	/// <summary>
	/// Null while the node is disabled, and set by EnableNode before any status change reads it.
	/// </summary>
	private EpisodeNode _nodeData;
	/// <summary>
	/// Grows on demand through GetLineObject and is never shrunk, so a reused node may hold more
	/// lines than it needs. The extra lines are disabled. Entry 0 is the straight line used on
	/// linear paths.
	/// </summary>
	private List<PanelMenuNodeSelectLineObject> lineObjects;
	private PanelMenuItemObject itemObject;
	private List<PanelMenuSquadObject> squadObjects;
	/// <summary>
	/// Created lazily by GetCharacterGiant and kept across reuses of this node.
	/// </summary>
	private PanelMenuSquadObject squadGiantObject;
	/// <summary>
	/// x position that ChangeStatus moves the co-op widget to while the node is neither INACTIVE
	/// nor INVALID.
	/// </summary>
	private float coopOffset;
	/// <summary>
	/// Holds the same list object given to SetUsersAtNode, not a copy, so ResetCoopNode's Clear
	/// empties the caller's list too.
	/// </summary>
	private List<RG_GameScore> coopScores;

	private int _index;           // The index of this node
	private float _width;         // The width of this node

	/// <summary>
	/// Final local position of the node, after any linear shift applied in EnableNode. ChangeStatus
	/// redraws branch lines from it.
	/// </summary>
	private Vector3 _pos;
	private eNodeType _type;      // The type that this node currently is
	private eStatus _status;      // The node status that this node currently has

	/// <summary>
	/// Set by SetLinesCompletePrevious when this node's index is in the completed list. It switches
	/// HighlightNode to its alternative tints.
	/// </summary>
	private bool _completePrevious;

	/// <summary>
	/// EnableNode only looks for an ability when no requirement was found, so after it runs at most
	/// one of these two flags is true. Later status changes to INVALID or COMPLETED clear both.
	/// </summary>
	private bool _requirementsValid;
	private bool _abilitiesValid;

    #endregion
    #region PROPERTIES

    public int Index
	{
		get { return _index; }
	}

	public EpisodeNode Data
	{
		get { return _nodeData; }
	}

	public PanelMenuItemObject Item
	{
		get { return itemObject; }
	}

	public float Width
	{
		get { return _width; }
	}

	public Vector3 Pos
	{
		get { return _pos; }
	}

	public eNodeType Type
	{
		get { return _type; }
	}

	public eStatus Status
	{
		get { return _status; }
	}

	#endregion

	#region INIT

	/// <summary>
	/// The prefabs passed in are used for the first instance of each object only. Later lines and
	/// squads load their prefabs from Resources.
	/// </summary>
	public void InitNode(GameObject itemObj, GameObject squadObj, GameObject lineObj)
	{
		// Init item
		itemObject = NGUITools.AddChild(widgetItem.cachedGameObject, itemObj).GetComponent<PanelMenuItemObject>();
		itemObject.InitItem(false);
		// The item's collider is turned off so the item itself takes no input inside the node.
		itemObject.GetComponent<Collider>().enabled = false;

		// Add base squad
		squadObjects = new List<PanelMenuSquadObject>();
		// Starts with one squad slot; GetCharacter adds more when a fight has more opponents.
		squadObjects.Add(NGUITools.AddChild(gridFight.gameObject, squadObj).GetComponent<PanelMenuSquadObject>());


		// Add first line
		lineObjects = new List<PanelMenuNodeSelectLineObject>();
		lineObjects.Add(NGUITools.AddChild(objLine, lineObj).GetComponent<PanelMenuNodeSelectLineObject>());

		// The completion particle stays stopped until SetLineComplete or TransitionNode plays it.
		vfxComplete.InitParticle();
		vfxComplete.StopParticle(true);
		// Leaves the node hidden with _index -1 until EnableNode is called.
		DisableNode();
	}

	#endregion

	#region DATA INIT & RESET

	/// <summary>
	/// The order of steps matters. LoadRequirements and LoadAbilities run before the type switch,
	/// because EnableNodeFight reads their flags to place the marker. EnableNodeFight can widen
	/// _width and shift coopOffset. The line block after the switch then uses that final _width.
	/// </summary>
	public void EnableNode(int i, int max, int cost, Vector3 pos, float widthPrev, EpisodeNode node)
	{
		_index = i;
		_width = WIDTH_DEFAULT;

		_type = node.m_nodeType;
		_nodeData = node;

		squadGiantActive = false;
		coopOffset = OFFSET_COOP;

		// Clears any co-op display left over from the node's previous use.
		ResetCoopNode();

		LoadRequirements();

		// The requirement panel wins: an ability is only loaded when the node has no entry
		// requirement.
		if (!_requirementsValid) LoadAbilities();
		else
		{
			_abilitiesValid = false;
			widgetAbility.cachedGameObject.SetActive(false);
		}

		// Setup depending on node type
		switch (_type)
		{
			case eNodeType.FIGHT_REWARD:
			case eNodeType.INTERFERENCE:
			case eNodeType.ALLIANCE_COOP_NODE:
				widgetItem.cachedGameObject.SetActive(false);
				widgetFight.cachedGameObject.SetActive(true);
				widgetFight.alpha = 1.0f;
				widgetChoice.cachedGameObject.SetActive(false);
				widgetGate.cachedGameObject.SetActive(false);

				// Only the first entry of m_nodeFightList drives the display, so fight-type nodes
				// need at least one fight.
				EnableNodeFight(node.m_nodeFightList[0].GetCharacterDetails(), node.m_nodeType, node.m_nodeFightList[0].m_matchType, node.m_nodeFightList[0].m_fightType);
				break;

			case eNodeType.REWARD_ONLY:
			case eNodeType.REWARD_BOX:
				widgetItem.cachedGameObject.SetActive(true);
				widgetItem.alpha = 1.0f;
				widgetFight.cachedGameObject.SetActive(false);
				widgetChoice.cachedGameObject.SetActive(false);
				widgetGate.cachedGameObject.SetActive(false);

				EnableNodeReward(node.m_nodeReward);
				break;

			case eNodeType.CHOICE_NODE:
				widgetItem.cachedGameObject.SetActive(false);
				widgetFight.cachedGameObject.SetActive(false);
				widgetChoice.cachedGameObject.SetActive(true);
				widgetChoice.alpha = 1.0f;
				widgetGate.cachedGameObject.SetActive(false);
				break;

			case eNodeType.EMPTY_NODE:
				widgetItem.cachedGameObject.SetActive(false);
				widgetFight.cachedGameObject.SetActive(false);
				widgetChoice.cachedGameObject.SetActive(false);
				widgetGate.cachedGameObject.SetActive(true);
				widgetGate.alpha = 1.0f;
				break;

			default:
				widgetItem.cachedGameObject.SetActive(false);
				widgetFight.cachedGameObject.SetActive(false);
				widgetChoice.cachedGameObject.SetActive(false);
				widgetGate.cachedGameObject.SetActive(false);
				break;
		}

		// Enable lines
		float widthPrev2 = _width;
		// On a branching path, one line is drawn per parent, from the passed-in position to that
		// parent's stored positions. Lines beyond the parent count are disabled.
		if (_nodeData.BranchValid)
		{
			int j = 0;

			// Get map count
			int count = _nodeData.m_parents.Count;
			PanelMenuNodeSelectLineObject line = null;
			for (j = 0; j < count; j++)
			{
				line = GetLineObject(j);
				line.EnableLine(pos, _nodeData.m_parents[j].m_positions);
			}

			// Disable remaining lines after count
			for (j = count; j < lineObjects.Count; j++) lineObjects[j].DisableLine();
		}
		else
		{
			// On a linear path, the node moves right by the larger of its own and the previous
			// node's width. A 576 giant after a 512 node steps 576; a 512 node after a 768 tag
			// node steps 768. The first node does not move.
			if (i > 0)
			{
				widthPrev2 = Mathf.Max(_width, widthPrev);
				pos.x += widthPrev2;
			}

			objLine.transform.localRotation = Quaternion.identity;
			for (int j = 0; j < lineObjects.Count; j++)
			{
				if (j == 0 && i > 0) lineObjects[j].EnableLine(widthPrev2, Quaternion.identity);
				else lineObjects[j].DisableLine();
			}
		}

		// The label shows the node's override cost when it is 0 or more, otherwise the passed
		// cost. An override of -1 with cost 3 shows "3", and an override of 0 shows "0". The first
		// node's label is empty.
		labelNode.text = i > 0 ? (node.OverridenTraversalCost >= 0 ? node.OverridenTraversalCost : cost).ToString() : string.Empty;
		// The stored position is set here, after the branch block, which drew its lines from the
		// position passed in to this call.
		transform.localPosition = _pos = pos;

		// The clickable area matches the node width at a fixed height of 292.
		objButton.GetComponent<BoxCollider>().size = new Vector3(_width, 292.0f);

		if (!gameObject.activeSelf) gameObject.SetActive(true);
	}

	/// <summary>
	/// Resets the index and data so the pooled node reads as unused. Its lines, squads and item are
	/// kept for the next EnableNode.
	/// </summary>
	public void DisableNode()
	{
		_index = -1;
		_nodeData = null;
		ResetCoopNode();

		if (gameObject != null && gameObject.activeSelf) gameObject.SetActive(false);
	}

	/// <summary>
	/// The marker shows only for ACTIVE or UNLOCKED. ACTIVE, COMPLETED and INACTIVE use the active
	/// sprite in white, with no glow or cost label. INVALID uses the inactive sprite with a tint.
	/// Any other status, such as UNLOCKED, also gets the glow and the cost label. The tints depend
	/// on _completePrevious.
	/// </summary>
	private void HighlightNode(eStatus newStatus)
	{
		objMarker.SetActive(newStatus == eStatus.ACTIVE || newStatus == eStatus.UNLOCKED);

		switch (newStatus)
		{
			case eStatus.ACTIVE:
			case eStatus.COMPLETED:
			case eStatus.INACTIVE:
				spriteNode.spriteName = SPRITE_NODE_ACTIVE;
				spriteNode.color = Color.white;
				spriteNodeGlow.enabled = false;
				labelNode.enabled = false;
				break;

			case eStatus.INVALID:
				spriteNode.spriteName = SPRITE_NODE_INACTIVE;
				spriteNode.color = _completePrevious ? Utility.ColorConvert(5.0f, 128.0f, 1.0f) : Utility.ColorConvert(128.0f, 21.0f, 19.0f);
				spriteNodeGlow.enabled = false;
				labelNode.enabled = false;
				break;

			default:
				spriteNode.spriteName = SPRITE_NODE_INACTIVE;
				spriteNode.color = _completePrevious ? Utility.ColorConvert(5.0f, 128.0f, 1.0f) : Utility.ColorConvert(255.0f, 255.0f, 255.0f);
				spriteNodeGlow.color = _completePrevious ? Utility.ColorConvert(0.0f, 30.0f, 0.0f) : Utility.ColorConvert(48.0f, 48.0f, 48.0f);
				spriteNodeGlow.enabled = true;
				labelNode.enabled = true;
				break;
		}
	}

	#endregion

	#region UPDATE STATUS

	/// <summary>
	/// With progress true the change is animated over about 0.25 s; with false it is applied in the
	/// same frame.
	/// </summary>
	public void UpdateNode(eStatus status, bool progress)
	{
		ChangeStatus(status, progress);
	}

	/// <summary>
	/// The instant path uses zero-length tweens so scale, alpha and co-op position snap into place.
	/// The highlight scale is 1.25 for ACTIVE or UNLOCKED (1.125 for a giant) and 1 otherwise.
	/// Content fades out only for INACTIVE.
	/// </summary>
	private void ChangeStatus(eStatus newStatus, bool progress)
	{
		// The coroutine is started by name, so the string must match the method name. It stores
		// _status only after its 0.25 s wait, except for INACTIVE, which has no wait and stores it
		// in the same call.
		if (progress) StartCoroutine("DelayedChangeStatus", newStatus);
		else
		{
			UpdateNodeType(newStatus);
			HighlightNode(newStatus);

			TweenScale.Begin(objScale, 0.0f, Vector3.one * (newStatus == eStatus.ACTIVE || newStatus == eStatus.UNLOCKED ? (squadGiantActive ? 1.125f : 1.25f) : 1.0f));
			TweenAlpha.Begin(widgetFight.cachedGameObject, 0.0f, newStatus == eStatus.INACTIVE ? 0.0f : 1.0f, 0.0f);
			TweenAlpha.Begin(widgetChoice.cachedGameObject, 0.0f, newStatus == eStatus.INACTIVE ? 0.0f : 1.0f, 0.0f);
			TweenAlpha.Begin(widgetItem.cachedGameObject, 0.0f, newStatus == eStatus.INACTIVE ? 0.0f : 1.0f, 0.0f);
			TweenAlpha.Begin(widgetGate.cachedGameObject, 0.0f, newStatus == eStatus.INACTIVE ? 0.0f : 1.0f, 0.0f);

			// The completion particle is only placed on a line for INACTIVE, COMPLETED or ACTIVE
			// nodes.
			bool showLine = newStatus == eStatus.INACTIVE || newStatus == eStatus.COMPLETED || newStatus == eStatus.ACTIVE;
			PanelMenuNodeSelectLineObject line = lineObjects[0];
			if (_nodeData.BranchValid)
			{


				int index = -1;
				eStatus prevStatus = eStatus.MAX;
				for (int i = 0; i < _nodeData.m_parents.Count; i++)
				{
					line = GetLineObject(i);
					line.EnableLine(_pos, _nodeData.m_parents[i].m_positions);
					prevStatus = PanelMenuNodeSelect.Instance.GetNodeStatus(_nodeData.m_parents[i].m_id);
					line.ToggleLine(prevStatus, newStatus);


					if (showLine && prevStatus == eStatus.COMPLETED) index = i;

				}

				// The first node never gets the particle, even when a parent is completed.
				SetLineComplete(_index > 0 && index >= 0 ? lineObjects[index] : null);
			}
			else
			{
				for (int i = 0; i < lineObjects.Count; i++)
				{
					if (_index > 0 && i == 0) lineObjects[i].ToggleLine(newStatus);
					else lineObjects[i].DisableLine();
				}

				// Here line is still lineObjects[0], the only line a linear node uses.
				SetLineComplete(_index > 0 && showLine ? line : null);

			}

			// The node can be clicked in every status except INACTIVE and INVALID.
			objButton.GetComponent<Collider>().enabled = newStatus != eStatus.INACTIVE && newStatus != eStatus.INVALID;

			// INVALID and COMPLETED always remove the requirement panel, and INACTIVE removes it
			// when one is shown. Clearing the flag means later GetRequirements calls report no
			// requirement.
			if ((_requirementsValid && newStatus == eStatus.INACTIVE) || newStatus == eStatus.INVALID || newStatus == eStatus.COMPLETED)
			{
				widgetRequirement.cachedGameObject.SetActive(false);
				_requirementsValid = false;
			}

			if ((_abilitiesValid && newStatus == eStatus.INACTIVE) || newStatus == eStatus.INVALID || newStatus == eStatus.COMPLETED)
			{
				widgetAbility.cachedGameObject.SetActive(false);
				_abilitiesValid = false;
			}


			// The co-op widget sits at coopOffset while the node is reachable and at x 0
			// otherwise, always at y 144.
			TweenPosition.Begin(widgetCoop.cachedGameObject, 0.0f, new Vector3(newStatus != eStatus.INACTIVE && newStatus != eStatus.INVALID ? coopOffset : 0.0f, 144.0f));

			_status = newStatus;
		}
	}

	/// <summary>
	/// Each status gets its own animated step. Statuses not listed, such as LOCKED, skip the switch
	/// and are only stored. Unlike the instant path, this one does not redraw branch lines or
	/// toggle the completion particle.
	/// </summary>
	private IEnumerator DelayedChangeStatus(eStatus newStatus)
	{
		switch (newStatus)
		{
			case eStatus.UNLOCKED:
			case eStatus.ACTIVE:
				TweenScale.Begin(objScale, 0.25f, Vector3.one * (squadGiantActive ? 1.125f : 1.25f));
				UpdateNodeType(newStatus);
				HighlightNode(newStatus);

				// Waits for the 0.25 s scale tween before the new status is stored.
				yield return new WaitForSeconds(0.25f);
				break;

			case eStatus.INVALID:
			case eStatus.COMPLETED:
				if (newStatus == eStatus.INVALID)
				{
					// Turning INVALID greys out every line by passing the new status as both ends.
					for (int i = 0; i < lineObjects.Count; i++) lineObjects[i].ToggleLine(newStatus, newStatus);
					objButton.GetComponent<Collider>().enabled = false;
				}

				TweenScale.Begin(objScale, 0.25f, Vector3.one);
				UpdateNodeType(newStatus);
				HighlightNode(newStatus);

				if (_requirementsValid)
				{
					widgetRequirement.cachedGameObject.SetActive(false);
					_requirementsValid = false;
				}

				if (_abilitiesValid)
				{
					widgetAbility.cachedGameObject.SetActive(false);
					_abilitiesValid = false;
				}


				yield return new WaitForSeconds(0.25f);
				break;

			// This branch never yields, so the whole fade is started and _status is stored within
			// the StartCoroutine call itself.
			case eStatus.INACTIVE:
				HighlightNode(newStatus);

				TweenAlpha.Begin(widgetFight.cachedGameObject, 0.25f, 0.0f, 0.0f);
				TweenAlpha.Begin(widgetChoice.cachedGameObject, 0.25f, 0.0f, 0.0f);
				TweenAlpha.Begin(widgetItem.cachedGameObject, 0.25f, 0.0f, 0.0f);
				TweenAlpha.Begin(widgetGate.cachedGameObject, 0.25f, 0.0f, 0.0f);

				// Coop offset
				if (_type == eNodeType.ALLIANCE_COOP_NODE) TweenPosition.Begin(widgetCoop.cachedGameObject, 0.25f, new Vector3(0.0f, 144.0f)).method = UITweener.Method.EaseInOut;

				objButton.GetComponent<Collider>().enabled = false;
				break;
		}

		// Node updated status
		_status = newStatus;
		yield break;
	}

	/// <summary>
	/// Recolours or refreshes the type-specific content for a new status. After the switch, the
	/// fight title and both badges are greyed for COMPLETED or INVALID on every node type.
	/// </summary>
	private void UpdateNodeType(eStatus newStatus)
	{
		switch (_type)
		{
			case eNodeType.FIGHT_REWARD:
			case eNodeType.INTERFERENCE:
			case eNodeType.ALLIANCE_COOP_NODE:
				// Get all opponents and rumble setting
				List<CharacterDetails> opponents = _nodeData.m_nodeFightList[0].GetSelectedFight().GetAllOpponents();

				// Setup and update all character icons
				int i, maxOpponents = opponents.Count;
				if (squadGiantActive)
				{
					for (i = 0; i < squadObjects.Count; i++) squadObjects[i].DisableSquad();
					EnableCharacterGiant((opponents != null && opponents.Count > 0) ? opponents[0] : null, newStatus);
				}
				else
				{
					// In a rumble the opponents are shown hidden, unless the node is COMPLETED or
					// INVALID, where EnableCharacter shows them inactive first.
					bool hidden = _nodeData.m_nodeFightList[0].m_matchType == eMatchType.RUMBLE;
					for (i = 0; i < maxOpponents; i++) EnableCharacter(i, i < maxOpponents ? opponents[i] : null, newStatus, hidden);

					// Disable remaining squads
					for (i = maxOpponents; i < squadObjects.Count; i++) squadObjects[i].DisableSquad();
					if (squadGiantObject != null) squadGiantObject.DisableSquad();
				}
				break;

			case eNodeType.CHOICE_NODE:

				// Choice, gate and title sprites are dimmed to half grey for COMPLETED or INVALID
				// and shown in white otherwise.
				Color choiceColor = (newStatus == eStatus.COMPLETED || newStatus == eStatus.INVALID) ? new Color(0.5f, 0.5f, 0.5f, 1.0f) : Color.white;
				spriteChoiceBkg.color = spriteChoice.color = choiceColor;
				break;

			case eNodeType.REWARD_ONLY:
			case eNodeType.REWARD_BOX:
				// Only an item that actually holds info is marked inactive.
				if (itemObject.Info != null) itemObject.Inactive = newStatus == eStatus.COMPLETED || newStatus == eStatus.INVALID;
				break;

			case eNodeType.EMPTY_NODE:
				Color gateColor = (newStatus == eStatus.COMPLETED || newStatus == eStatus.INVALID) ? new Color(0.5f, 0.5f, 0.5f, 1.0f) : Color.white;
				spriteGateBkg.color = spriteGate.color = gateColor;
				spriteGate.spriteName = newStatus == eStatus.COMPLETED ? SPRITE_GATE_INACTIVE : SPRITE_GATE_ACTIVE;
				break;
		}

		Color titleColor = (newStatus == eStatus.COMPLETED || newStatus == eStatus.INVALID) ? new Color(0.5f, 0.5f, 0.5f, 1.0f) : Color.white;
		spriteFightTitle.color = titleColor;

		badgeMatch.Inactive = badgeFight.Inactive = newStatus == eStatus.COMPLETED || newStatus == eStatus.INVALID;
	}

	#endregion

	#region PATH PROGRESS

	/// <summary>
	/// line indexes lineObjects directly and must be an existing line.
	/// </summary>
	public void TransitionNode(float time, int line)
	{
		StartCoroutine(DelayedTransitionNode(time, line));
	}

	private IEnumerator DelayedTransitionNode(float time, int line)
	{
		float timer = time;
		PanelMenuNodeSelectLineObject lineObj = lineObjects[line];
		Vector3 posInit = lineObj.spriteLineComplete.transform.localPosition;
		Vector3 posTarget = new Vector3(posInit.x * 0.5f, posInit.y);
		lineObj.spriteLineComplete.width = 0;
		lineObj.spriteLineComplete.enabled = true;
		// Particle system modules are handles onto the live system, so setting radius through this
		// copy changes the running effect.
		var shapeTransition = vfxComplete.GetParticle().shape;
		Transform particleTransform = vfxComplete.gameObject.transform;
		shapeTransition.radius = 0.0f;

		vfxComplete.PlayParticle();

		// The particle's parent is rotated to match the line so the effect runs along it.
		particleTransform.parent.localRotation = lineObj.transform.localRotation;
		while (timer > 0.0f)
		{
			float dt = Time.deltaTime;
			timer -= dt;

			// Widths are truncated to whole pixels.
			lineObj.spriteLine.width = (int)(timer / time * lineObj.WidthLine);
			lineObj.spriteLineComplete.width = (int)((1.0f - (timer / time)) * lineObj.WidthLineComplete);

			shapeTransition.radius = lineObj.spriteLineComplete.width * 0.5f;
			particleTransform.localPosition = Vector3.Lerp(posInit, posTarget, 1.0f - (timer / time));
			yield return 0;
		}

		// After the loop, widths and the particle are set to their exact end values, whatever the
		// last frame's step was, and the plain line is hidden.
		lineObj.spriteLine.enabled = false;
		lineObj.spriteLine.width = (int)lineObj.WidthLine;
		lineObj.spriteLineComplete.width = (int)lineObj.WidthLineComplete;

		shapeTransition.radius = lineObj.spriteLineComplete.width * 0.5f;
		particleTransform.localPosition = posTarget;
		yield break;
	}

	#endregion

	#region NODE - FIGHT

	/// <summary>
	/// Decides between a giant and a squad row and sets the node width and co-op offset to match.
	/// It then places the badges, the marker and the character grid.
	/// </summary>
	private void EnableNodeFight(List<CharacterDetails> characters, eNodeType nodeType, eMatchType matchType, eFightType fightType)
	{
		int j = 0;


		// Check if fight type has title
		bool hasTitle = (matchType != eMatchType.MITB) && FightBase.GetFightTitle(fightType);
		// A co-op node is always shown as a giant. Any other fight becomes one when any character
		// has a valid stat override.
		squadGiantActive = (nodeType == eNodeType.ALLIANCE_COOP_NODE) || (characters != null && characters.Find(x => x != null && x.StatOverrideValid) != null);

		// Setup and update all character icons
		if (characters != null)
		{
			if (squadGiantActive)
			{
				for (j = 0; j < squadObjects.Count; j++) squadObjects[j].DisableSquad();
				// A giant is first shown with status MAX, which EnableCharacterGiant treats as the
				// first setup that also fills its badge and health.
				EnableCharacterGiant(characters.Count > 0 ? characters[0] : null, eStatus.MAX);

				_width = WIDTH_GIANT;
				coopOffset += OFFSET_COOP_GIANT;
			}
			else
			{
				int maxOpponents = characters.Count;
				// LOCKED is passed so squads start in the info or hidden look, never the inactive
				// one.
				for (j = 0; j < maxOpponents; j++) EnableCharacter(j, j < maxOpponents ? characters[j] : null, eStatus.LOCKED, matchType == eMatchType.RUMBLE);

				// Disable remaining squads
				for (j = maxOpponents; j < squadObjects.Count; j++) squadObjects[j].DisableSquad();
				if (squadGiantObject != null) squadGiantObject.DisableSquad();

				// Tag fights widen the node by the number of squads not in the NONE state. Plain
				// fights keep the 512 default.
				if (FightBase.GetFightTagAny(fightType))
				{
					// Count active squads
					maxOpponents = squadObjects.FindAll(x => x.State != eSquadState.NONE).Count;

					_width = WIDTH_TAG * maxOpponents;
					coopOffset += OFFSET_COOP_FIGHT * maxOpponents;
				}
			}
		}
		else
		{
			for (j = 0; j < squadObjects.Count; j++) squadObjects[j].DisableSquad();
		}

		// Check fight for title
		badgeMatch.EnableBadge(matchType);
		badgeFight.EnableBadge(fightType);
		spriteFightTitle.enabled = hasTitle;

		// Position fight badge
		if (FightBase.GetFightTag3v3(fightType))
		{
			badgeFight.MoveBadgeBase(new Vector3(0.0f, hasTitle ? 32.0f : 0.0f), new Vector3(-94.0f, 100.0f));
		}
		else if (hasTitle || squadGiantActive)
		{
			badgeFight.MoveBadgeBase(new Vector3(0.0f, 32.0f), new Vector3(0.0f, 100.0f));
			objMarker.transform.localPosition = new Vector3(0.0f, 280.0f);
		}
		else if (_requirementsValid || _abilitiesValid)
		{
			badgeFight.MoveBadgeBase(Vector3.zero, new Vector3(0.0f, 100.0f));
			objMarker.transform.localPosition = new Vector3(0.0f, 264.0f);
		}
		else
		{
			badgeFight.MoveBadgeBase(Vector3.zero, new Vector3(0.0f, 100.0f));
			objMarker.transform.localPosition = new Vector3(0.0f, 248.0f);
		}

		// Position fight character grid
		gridFight.transform.localPosition = new Vector3(0.0f, hasTitle ? 32.0f : 0.0f);
		gridFight.enabled = true;
		gridFight.Reposition();
	}

	#endregion

	#region NODE - REWARD

	/// <summary>
	/// Only the first reward item is shown. A null or empty list, or a null first entry, hides the
	/// item.
	/// </summary>
	private void EnableNodeReward(Reward reward)
	{
		if (reward.ItemList != null && reward.ItemList.Count > 0 && reward.ItemList[0] != null) itemObject.EnableItem(new ItemInfo(reward.ItemList[0]));
		else itemObject.DisableItem();
	}

	#endregion

	#region NODE - REQUIREMENTS

	/// <summary>
	/// The first non-empty category wins, checked in this order: character, rarity, colour, show
	/// type, gender, overdrive. Only the first entry of that list is used.
	/// </summary>
	private void LoadRequirements()
	{
		// Reset transforms
		if (_requirementsValid)
		{
			// Scales are reset first when the pooled node still has a requirement from its
			// previous use, since a toggle may have left them squashed.
			objRequirement.transform.localScale = widgetChoice.cachedTransform.localScale =
			widgetGate.cachedTransform.localScale =
			widgetItem.cachedTransform.localScale =
			widgetFight.cachedTransform.localScale = Vector3.one;
		}

		_requirementsValid = false;

		// Check for entry eligibility
		EntryEligibilty eligibility = (_nodeData != null) ? _nodeData.GetEligibility() : null;
		if (eligibility != null)
		{
			if (eligibility.characterList.Count > 0) SetRequirement(eligibility.characterList[0], eRarity.NONE);
			else if (eligibility.rarityList.Count > 0) SetRequirement(eCharacterNames.None, eligibility.rarityList[0]);
			else if (eligibility.colorList.Count > 0) SetRequirement(eligibility.colorList[0]);
			else if (eligibility.showTypeList.Count > 0) SetRequirement(PanelMenuSquadObject.GetShowSprite(eligibility.showTypeList[0]), 1.0f);
			else if (eligibility.moveGender.Count > 0) SetRequirement(PanelMenuSquadObject.GetGenderSprite(eligibility.moveGender[0]), 1.0f);
			else if (eligibility.overDriveList.Count > 0) SetRequirement(eCharacterNames.None, eligibility.overDriveList[0], true);
		}

		widgetRequirement.cachedGameObject.SetActive(_requirementsValid);
		// The requirement contents stay hidden until ToggleRequirements swaps them in.
		objRequirement.SetActive(false);

		// With a requirement, fight nodes lift their content by 16 and keep the panel at 128,
		// while other types lift by 8 and move the panel to 136. Without one, both stay at their
		// defaults of 0 and 128.
		float labelOffset = 0.0f;
		float objectOffset = 128.0f;
		if (_requirementsValid)
		{
			switch (_type)
			{
				case eNodeType.FIGHT_REWARD:
				case eNodeType.INTERFERENCE:
				case eNodeType.ALLIANCE_COOP_NODE:
					labelOffset = 16.0f;
					break;

				default:
					labelOffset = 8.0f;
					objectOffset = 136.0f;
					break;
			}
		}

		objScale.transform.localPosition = new Vector3(0.0f, labelOffset);
		widgetRequirement.cachedTransform.localPosition = new Vector3(0.0f, objectOffset);
	}

	/// <summary>
	/// Shows the lowest-rarity owned copy of the character, or the placeholder texture when none is
	/// owned or no character is given. Each SetRequirement overload shows exactly one of the
	/// character group or the sprite group and marks the requirement valid.
	/// </summary>
	private void SetRequirement(eCharacterNames id, eRarity rarity, bool overdrive = false)
	{
		if (id != eCharacterNames.None)
		{
			CharacterDetails squad = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterOfLowestRarity(id, true);
			textureRequirementCharacter.mainTexture = squad != null ? squad.GetCharacterTexture() : CharacterDetails.GetNoneCharacterTexture();
		}
		else
		{
			textureRequirementCharacter.mainTexture = CharacterDetails.GetNoneCharacterTexture();
		}

		// Detect if C.O. or character
		int stars = CharacterDetails.GetCharacterStars(rarity);
		// A star count of -1 switches from the star row to the single hero sprite.
		if (stars > -1)
		{
			for (int i = 0; i < spriteRequirementStars.Length; i++)
			{
				spriteRequirementStars[i].gameObject.SetActive(i < stars);
				spriteRequirementStars[i].spriteName = overdrive ? "SquadStarOverdrive" : "SquadStar";
			}

			gridRequirementStars.Reposition();
			spriteRequirementHero.enabled = false;
		}
		else
		{
			spriteRequirementHero.enabled = true;
			spriteRequirementHero.spriteName = overdrive ? "StarHeroOverdrive" : "StarHero";
		}

		if (!objRequirementCharacter.activeSelf) objRequirementCharacter.SetActive(true);
		if (objRequirementSprite.activeSelf) objRequirementSprite.SetActive(false);

		_requirementsValid = true;
	}

	private void SetRequirement(eCharacterColors color)
	{
		spriteRequirement.spriteName = PanelMenuSquadObject.GetTypeSprite(color);
		spriteRequirement.MakePixelPerfect();
		// Colour requirements are drawn at 0.8 of their pixel-perfect size, with a tinted
		// alternate sprite behind them.
		spriteRequirement.cachedTransform.localScale = Vector3.one * 0.8f;

		spriteRequirementAlt.color = PanelMenuSquadObject.GetTypeColor(color, false);
		spriteRequirementAlt.enabled = true;

		if (objRequirementCharacter.activeSelf) objRequirementCharacter.SetActive(false);
		if (!objRequirementSprite.activeSelf) objRequirementSprite.SetActive(true);

		_requirementsValid = true;
	}

	private void SetRequirement(string sprite, float scale)
	{
		spriteRequirement.spriteName = sprite;
		spriteRequirement.MakePixelPerfect();
		spriteRequirement.cachedTransform.localScale = Vector3.one * scale;
		spriteRequirementAlt.enabled = false;

		if (objRequirementCharacter.activeSelf) objRequirementCharacter.SetActive(false);
		if (!objRequirementSprite.activeSelf) objRequirementSprite.SetActive(true);

		_requirementsValid = true;
	}

	public bool GetRequirements()
	{
		return _requirementsValid;
	}

	/// <summary>
	/// Only changes the background sprite; the requirement flag is left as it is.
	/// </summary>
	public void ValidateRequirements(bool valid)
	{
		spriteRequirementBkg.spriteName = (valid ? SPRITE_REQBKG_VALID : SPRITE_REQBKG_INVALID);
	}

	/// <summary>
	/// Stops any flip in progress, restores every scale and brings back the content widget for this
	/// node type. Fight types and any other type fall to the default branch.
	/// </summary>
	public void ResetRequirements()
	{
		StopCoroutine("DelayedToggleRequirements");

		objRequirement.transform.localScale = widgetChoice.cachedTransform.localScale =
		widgetGate.cachedTransform.localScale =
		widgetItem.cachedTransform.localScale =
		widgetFight.cachedTransform.localScale = Vector3.one;

		if (objRequirement.activeSelf) objRequirement.SetActive(false);

		switch (_type)
		{
			case eNodeType.CHOICE_NODE:
				if (!widgetChoice.cachedGameObject.activeSelf) widgetChoice.cachedGameObject.SetActive(true);
				break;

			case eNodeType.REWARD_ONLY:
			case eNodeType.REWARD_BOX:
				if (!widgetItem.cachedGameObject.activeSelf) widgetItem.cachedGameObject.SetActive(true);
				break;

			case eNodeType.EMPTY_NODE:
				if (!widgetGate.cachedGameObject.activeSelf) widgetGate.cachedGameObject.SetActive(true);
				break;

			default:
				if (!widgetFight.cachedGameObject.activeSelf) widgetFight.cachedGameObject.SetActive(true);
				break;
		}
	}

	public void ToggleRequirements(bool toggle)
	{
		// Stopping first keeps two flips from animating the same transforms at once.
		StopCoroutine("DelayedToggleRequirements");
		StartCoroutine("DelayedToggleRequirements", toggle);
	}

	/// <summary>
	/// Runs in two 0.375 s phases. First the outgoing transform is squashed to zero width while the
	/// incoming one waits at zero. Then the active objects are swapped and the incoming transform
	/// is widened back to full. It needs _nodeData set.
	/// </summary>
	private IEnumerator DelayedToggleRequirements(bool toggle)
	{
		Vector3 scaleOn = new Vector3(1.0f, 1.0f, 1.0f);
		Vector3 scaleOff = new Vector3(0.0f, 1.0f, 1.0f);

		Transform transOn = null;
		Transform transOff = null;
		if (toggle)
		{
			transOn = objRequirement.transform;
			if (!objRequirement.activeSelf) objRequirement.SetActive(true);

			switch (_nodeData.m_nodeType)
			{
				case eNodeType.CHOICE_NODE:
					transOff = widgetChoice.cachedTransform;
					break;

				case eNodeType.REWARD_ONLY:
				case eNodeType.REWARD_BOX:
					transOff = widgetItem.cachedTransform;
					break;

				case eNodeType.EMPTY_NODE:
					transOff = widgetGate.cachedTransform;
					break;

				default:
					transOff = widgetFight.cachedTransform;
					break;
			}
		}
		else
		{
			transOff = objRequirement.transform;
			switch (_nodeData.m_nodeType)
			{
				case eNodeType.CHOICE_NODE:
					transOn = widgetChoice.cachedTransform;
					if (!widgetChoice.cachedGameObject.activeSelf) widgetChoice.cachedGameObject.SetActive(true);
					break;

				case eNodeType.REWARD_ONLY:
				case eNodeType.REWARD_BOX:
					transOn = widgetItem.cachedTransform;
					if (!widgetItem.cachedGameObject.activeSelf) widgetItem.cachedGameObject.SetActive(true);
					break;

				case eNodeType.EMPTY_NODE:
					transOn = widgetGate.cachedTransform;
					if (!widgetGate.cachedGameObject.activeSelf) widgetGate.cachedGameObject.SetActive(true);
					break;

				default:
					transOn = widgetFight.cachedTransform;
					if (!widgetFight.cachedGameObject.activeSelf) widgetFight.cachedGameObject.SetActive(true);
					break;
			}
		}

		float timer = 0.0f;
		float timerMax = 0.375f;

		transOn.localScale = scaleOff;
		transOff.localScale = scaleOn;


		while (timer < timerMax)
		{
			timer += Time.deltaTime;

			// Vector3.Lerp clamps its factor, so an overshooting last frame still ends at zero
			// width.
			transOff.localScale = Vector3.Lerp(scaleOn, scaleOff, timer / timerMax);

			yield return 0;
		}

		if (toggle)
		{
			switch (_nodeData.m_nodeType)
			{
				case eNodeType.CHOICE_NODE:
					if (widgetChoice.cachedGameObject.activeSelf) widgetChoice.cachedGameObject.SetActive(false);
					break;

				case eNodeType.REWARD_ONLY:
				case eNodeType.REWARD_BOX:
					if (widgetItem.cachedGameObject.activeSelf) widgetItem.cachedGameObject.SetActive(false);
					break;

				case eNodeType.EMPTY_NODE:
					if (widgetGate.cachedGameObject.activeSelf) widgetGate.cachedGameObject.SetActive(false);
					break;

				default:
					if (widgetFight.cachedGameObject.activeSelf) widgetFight.cachedGameObject.SetActive(false);
					break;
			}
		}
		else
		{
			if (objRequirement.activeSelf) objRequirement.SetActive(false);
		}

		timer = 0.0f;
		while (timer < timerMax)
		{
			timer += Time.deltaTime;
			transOn.localScale = Vector3.Lerp(scaleOff, scaleOn, timer / timerMax);

			yield return 0;
		}

		// Exact end scales are set in case the last frame fell short of a full step.
		transOn.localScale = scaleOn;
		transOff.localScale = scaleOff;
	}

	#endregion

	#region NODE - ABILITIES

	/// <summary>
	/// Mirrors LoadRequirements for the node's ability. The ability counts as valid only when the
	/// ability group names one found in the player's ability collection.
	/// </summary>
	private void LoadAbilities()
	{
		// Reset transforms
		if (_abilitiesValid)
		{
			objRequirement.transform.localScale = widgetChoice.cachedTransform.localScale =
			widgetGate.cachedTransform.localScale =
			widgetItem.cachedTransform.localScale =
			widgetFight.cachedTransform.localScale = Vector3.one;
		}

		_abilitiesValid = false;

		// Check for node ability
		DynamicAbilityGroup ability = (_nodeData != null) ? _nodeData.GetAbility() : null;
		if (ability != null)
		{
			AbilityBase ab = GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(ability.m_ability, false);
			if (ab != null)
			{
				// The icon sprite and a shared fill colour for icon and background both come from
				// the ability type.
				spriteAbility.spriteName = PanelGamePlayerAbilityObject.GetAbilitySprite(ab.m_eAbilityType);

				spriteAbilityBkg.color = spriteAbility.color = PanelGamePlayerAbilityObject.GetAbilityFillColor(ab.m_eAbilityType);
				_abilitiesValid = true;
			}
		}

		widgetAbility.cachedGameObject.SetActive(_abilitiesValid);
		objAbility.SetActive(false);

		float labelOffset = 0.0f;
		float objectOffset = 128.0f;
		if (_abilitiesValid)
		{
			switch (_type)
			{
				case eNodeType.FIGHT_REWARD:
				case eNodeType.INTERFERENCE:
				case eNodeType.ALLIANCE_COOP_NODE:
					labelOffset = 16.0f;
					break;

				default:
					labelOffset = 8.0f;
					objectOffset = 136.0f;
					break;
			}
		}

		// This overwrites the layout LoadRequirements wrote. EnableNode only calls this method
		// when no requirement was found, so it never replaces a requirement layout.
		objScale.transform.localPosition = new Vector3(0.0f, labelOffset);
		widgetAbility.cachedTransform.localPosition = new Vector3(0.0f, objectOffset);
	}

	public bool GetAbilities()
	{
		return _abilitiesValid;
	}

	/// <summary>
	/// Mirrors ResetRequirements for the ability panel.
	/// </summary>
	public void ResetAbilities()
	{
		StopCoroutine("DelayedToggleAbility");

		objAbility.transform.localScale = widgetChoice.cachedTransform.localScale =
		widgetGate.cachedTransform.localScale =
		widgetItem.cachedTransform.localScale =
		widgetFight.cachedTransform.localScale = Vector3.one;

		if (objAbility.activeSelf) objAbility.SetActive(false);

		switch (_type)
		{
			case eNodeType.CHOICE_NODE:
				if (!widgetChoice.cachedGameObject.activeSelf) widgetChoice.cachedGameObject.SetActive(true);
				break;

			case eNodeType.REWARD_ONLY:
			case eNodeType.REWARD_BOX:
				if (!widgetItem.cachedGameObject.activeSelf) widgetItem.cachedGameObject.SetActive(true);
				break;

			case eNodeType.EMPTY_NODE:
				if (!widgetGate.cachedGameObject.activeSelf) widgetGate.cachedGameObject.SetActive(true);
				break;

			default:
				if (!widgetFight.cachedGameObject.activeSelf) widgetFight.cachedGameObject.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Stops any running flip before starting a new one, as ToggleRequirements does.
	/// </summary>
	public void ToggleAbility(bool toggle)
	{
		StopCoroutine("DelayedToggleAbility");
		StartCoroutine("DelayedToggleAbility", toggle);
	}

	/// <summary>
	/// Same two-phase 0.375 s squash and widen as DelayedToggleRequirements, with objAbility in
	/// place of objRequirement.
	/// </summary>
	private IEnumerator DelayedToggleAbility(bool toggle)
	{
		Vector3 scaleOn = new Vector3(1.0f, 1.0f, 1.0f);
		Vector3 scaleOff = new Vector3(0.0f, 1.0f, 1.0f);

		Transform transOn = null;
		Transform transOff = null;
		if (toggle)
		{
			transOn = objAbility.transform;
			if (!objAbility.activeSelf) objAbility.SetActive(true);

			switch (_nodeData.m_nodeType)
			{
				case eNodeType.CHOICE_NODE:
					transOff = widgetChoice.cachedTransform;
					break;

				case eNodeType.REWARD_ONLY:
				case eNodeType.REWARD_BOX:
					transOff = widgetItem.cachedTransform;
					break;

				case eNodeType.EMPTY_NODE:
					transOff = widgetGate.cachedTransform;
					break;

				default:
					transOff = widgetFight.cachedTransform;
					break;
			}
		}
		else
		{
			transOff = objAbility.transform;
			switch (_nodeData.m_nodeType)
			{
				case eNodeType.CHOICE_NODE:
					transOn = widgetChoice.cachedTransform;
					if (!widgetChoice.cachedGameObject.activeSelf) widgetChoice.cachedGameObject.SetActive(true);
					break;

				case eNodeType.REWARD_ONLY:
				case eNodeType.REWARD_BOX:
					transOn = widgetItem.cachedTransform;
					if (!widgetItem.cachedGameObject.activeSelf) widgetItem.cachedGameObject.SetActive(true);
					break;

				case eNodeType.EMPTY_NODE:
					transOn = widgetGate.cachedTransform;
					if (!widgetGate.cachedGameObject.activeSelf) widgetGate.cachedGameObject.SetActive(true);
					break;

				default:
					transOn = widgetFight.cachedTransform;
					if (!widgetFight.cachedGameObject.activeSelf) widgetFight.cachedGameObject.SetActive(true);
					break;
			}
		}

		float timer = 0.0f;
		float timerMax = 0.375f;

		transOn.localScale = scaleOff;
		transOff.localScale = scaleOn;


		while (timer < timerMax)
		{
			timer += Time.deltaTime;

			transOff.localScale = Vector3.Lerp(scaleOn, scaleOff, timer / timerMax);

			yield return 0;
		}

		if (toggle)
		{
			switch (_nodeData.m_nodeType)
			{
				case eNodeType.CHOICE_NODE:
					if (widgetChoice.cachedGameObject.activeSelf) widgetChoice.cachedGameObject.SetActive(false);
					break;

				case eNodeType.REWARD_ONLY:
				case eNodeType.REWARD_BOX:
					if (widgetItem.cachedGameObject.activeSelf) widgetItem.cachedGameObject.SetActive(false);
					break;

				case eNodeType.EMPTY_NODE:
					if (widgetGate.cachedGameObject.activeSelf) widgetGate.cachedGameObject.SetActive(false);
					break;

				default:
					if (widgetFight.cachedGameObject.activeSelf) widgetFight.cachedGameObject.SetActive(false);
					break;
			}
		}
		else
		{
			if (objAbility.activeSelf) objAbility.SetActive(false);
		}

		timer = 0.0f;
		while (timer < timerMax)
		{
			timer += Time.deltaTime;
			transOn.localScale = Vector3.Lerp(scaleOff, scaleOn, timer / timerMax);

			yield return 0;
		}

		transOn.localScale = scaleOn;
		transOff.localScale = scaleOff;
	}

	#endregion

	#region SQUAD

	/// <summary>
	/// Callers ask for indexes in ascending order from 0, so each new line lands at the requested
	/// index.
	/// </summary>
	private PanelMenuNodeSelectLineObject GetLineObject(int index)
	{
		// Check to see if line exists already
		if (index < lineObjects.Count) return lineObjects[index];

		PanelMenuNodeSelectLineObject item = NGUITools.AddChild(objLine, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuNodeSelectLineObject")).GetComponent<PanelMenuNodeSelectLineObject>();
		lineObjects.Add(item);
		return item;
	}

	/// <summary>
	/// Places the completion particle at the line, or stops it when given null. The x position is
	/// -(radius + 40): a completed width of 200 gives radius 100 and x -140.
	/// </summary>
	private void SetLineComplete(PanelMenuNodeSelectLineObject lineObj)
	{
		if (lineObj != null)
		{
			// Set particle
			var shapeComplete = vfxComplete.GetParticle().shape;
			Transform particleTransform = vfxComplete.gameObject.transform;
			shapeComplete.radius = lineObj.spriteLineComplete.width * 0.5f;
			particleTransform.localPosition = new Vector3(-(shapeComplete.radius + 40.0f),
														  particleTransform.localPosition.y,
														  particleTransform.localPosition.z);
			particleTransform.parent.localRotation = lineObj.transform.localRotation;
			vfxComplete.PlayParticle();
		}
		else { vfxComplete.StopParticle(true); }
	}

	public void UpdateLine(int index, eStatus newStatus)
	{
		// Indexes outside the current lines are ignored.
		if (index < 0 || index >= lineObjects.Count) return;
		lineObjects[index].ToggleLine(newStatus, newStatus);
	}

	/// <summary>
	/// This node counts as completed-before when its index is in the list. Each line is marked only
	/// when both this node and that line's parent are in the list. Line i is paired with
	/// m_parentID[i], so there must be at least as many lines as parent IDs.
	/// </summary>
	public void SetLinesCompletePrevious(List<int> completed)
	{
		if (completed != null && completed.Count > 0)
		{
			// See if this node is in the list
			_completePrevious = completed.Contains(_index);

			// Check each line if previous nodes are completed
			for (int i = 0; i < _nodeData.m_parentID.Count; i++)
			{
				lineObjects[i].SetLineCompletePrevious(_completePrevious && completed.Contains(_nodeData.m_parentID[i]));
			}
		}
		else
		{
			_completePrevious = false;

			for (int i = 0; i < lineObjects.Count; i++) lineObjects[i].SetLineCompletePrevious(false);
		}

		// Re-applies the current status so the node picks up the new tint.
		HighlightNode(_status);
	}

	/// <summary>
	/// Takes slot i, creating it if needed, or disables it for a null character. COMPLETED and
	/// INVALID take priority over hidden, which in turn takes priority over the info view.
	/// </summary>
	private void EnableCharacter(int i, CharacterDetails character, eStatus newStatus, bool hidden)
	{
		// Get squad
		PanelMenuSquadObject squad = GetCharacter(i);

		if (character == null)
		{
			squad.DisableSquad();
			return;
		}


		squad.InitSquad(character, false);

		if (newStatus == eStatus.COMPLETED || newStatus == eStatus.INVALID) squad.EnableSquadInactive(character);
		else if (hidden) squad.EnableSquadHidden(character);
		else squad.EnableSquadInfo(character);
	}

	/// <summary>
	/// The giant prefab must carry a PanelMenuSquadGiantObject, since the as-cast gives null
	/// otherwise. Only COMPLETED shows the inactive look here. The badge and starting health are
	/// set only on the first MAX-status setup from EnableNodeFight.
	/// </summary>
	private void EnableCharacterGiant(CharacterDetails character, eStatus newStatus)
	{
		PanelMenuSquadGiantObject squad = GetCharacterGiant() as PanelMenuSquadGiantObject;

		squad.InitSquad(character, false);

		if (newStatus == eStatus.COMPLETED) squad.EnableSquadInactive(character);
		else
		{
			squad.EnableSquadInfo(character);
			if (newStatus == eStatus.MAX)
			{
				squad.EnableBadge(_type, character.StatOverride);
				squad.UpdateHealth(character.CurrentHealth, character.Health, false);
			}
		}

		squad.UpdateStatus(_type, newStatus);
	}

	private PanelMenuSquadObject GetCharacter(int index)
	{
		// Check to see if squad exists already
		if (index < squadObjects.Count) return squadObjects[index];

		PanelMenuSquadObject item = NGUITools.AddChild(gridFight.gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadObject")).GetComponent<PanelMenuSquadObject>();
		squadObjects.Add(item);
		return item;
	}

	/// <summary>
	/// One giant object is shared by every use of this node.
	/// </summary>
	private PanelMenuSquadObject GetCharacterGiant()
	{
		// Check to see if squad exists already
		if (squadGiantObject != null) return squadGiantObject;

		squadGiantObject = NGUITools.AddChild(gridFight.gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadGiantObject")).GetComponent<PanelMenuSquadObject>();
		return squadGiantObject;
	}

	#endregion

	#region GIANTNODE SQUAD

	public bool GetGiantNode()
	{
		return squadGiantActive;
	}

	public void UpdateGiantNode(float health, float maxHealth, bool bDefeated = false)
	{
		// Does nothing until a giant has been created for this node.
		if (squadGiantObject != null) squadGiantObject.UpdateHealth(health, maxHealth, bDefeated);
	}

	#endregion

	#region USERS AT NODE SQUAD

	/// <summary>
	/// A null or empty list hides the co-op widget. Otherwise a count badge appears when there are
	/// more players than background slots. With 3 slots and 5 players, all three slots show and the
	/// badge reads "x5", sized to the label plus 24.
	/// </summary>
	public void SetUsersAtNode(List<RG_GameScore> gameScores)
	{
		if (gameScores == null || gameScores.Count <= 0)
		{
			ResetCoopNode();
		}
		else
		{
			coopScores = gameScores;

			widgetCoop.cachedGameObject.SetActive(true);

			if (coopScores.Count > spriteCoopBkg.Length)
			{
				labelCoopCount.text = string.Format("x{0}", coopScores.Count);
				spriteCoopCount.width = (int)labelCoopCount.printedSize.x + 24;
				objCoopCount.SetActive(true);
			}
			else objCoopCount.SetActive(false);

			// The first player's picture is shown, or the fallback sprite when the picture is
			// null.
			textureCoop.mainTexture = gameScores[0].GetPic();
			if (textureCoop.mainTexture == null)
			{
				spriteCoop.enabled = true;
				textureCoop.enabled = false;
			}
			else
			{
				spriteCoop.enabled = false;
				textureCoop.enabled = true;
			}

			int i, max = Mathf.Min(gameScores.Count, spriteCoopBkg.Length) - 1;
			for (i = 0; i < spriteCoopBkg.Length; i++) spriteCoopBkg[i].enabled = i < gameScores.Count;
		}
	}

	public void ResetCoopNode()
	{
		// Clearing empties the list object that was passed to SetUsersAtNode.
		if (coopScores != null) coopScores.Clear();
		coopScores = null;
		if (widgetCoop.cachedGameObject.activeSelf) widgetCoop.cachedGameObject.SetActive(false);
	}

	/// <summary>
	/// Remaining giant health is the target limit minus its score while in progress, floored at 0.
	/// A limit of 1000 with 350 scored shows 650 of 1000. A bad node index, a null or completed
	/// target, or a node with no fight or opponent shows the giant defeated at 0 of 0.
	/// </summary>
	public void UpdateCoopNodes(int a_nodeIndex, CooperativeTarget a_target)
	{
		int curDifficulty = GameManager.Instance.CurrentAllianceEvent.PvEModeData.CurrentDifficultyIndex;
		if (a_nodeIndex < GameManager.Instance.CurrentAllianceEvent.m_episodeData.GetDifficulty(curDifficulty).Nodes.Count && a_target != null &&
			a_target.Status < CooperativeTarget.eStatus.completed && GameManager.Instance.CurrentAllianceEvent.m_episodeData.GetDifficulty(curDifficulty).Nodes[a_nodeIndex].m_nodeFightList.Count > 0 &&
			GameManager.Instance.CurrentAllianceEvent.m_episodeData.GetDifficulty(curDifficulty).Nodes[a_nodeIndex].m_nodeFightList[0].m_opponentList.Count > 0)
		{
			float displayHealth = (float)a_target.Limit;
			if (a_target.IsInProgress) displayHealth -= (float)a_target.Score;
			if (a_target.Status >= CooperativeTarget.eStatus.completed) displayHealth = 0.0f;
			displayHealth = displayHealth < 0.0f ? 0.0f : displayHealth;

			if (squadGiantObject != null) squadGiantObject.UpdateHealth(displayHealth, (float)a_target.Limit, false);
		}
		else
		{

			if (squadGiantObject != null) squadGiantObject.UpdateHealth(0, 0, true);
		}
	}

	/// <summary>
	/// Looks up this node's battle-group entry by the node index as a string. A COMPLETED entry
	/// marks the giant defeated, or completes the node instantly when there is no giant. For ACTIVE
	/// or UNLOCKED it shows the active user and a countdown while time remains, and sets giant
	/// health to opponent health minus total score: 5000 minus 1200 shows 3800. Invalid input only
	/// logs an error.
	/// </summary>
	public void UpdateEventSetNodes(int a_nodeIndex)
	{

		EventData eventData = GameManager.Instance.CurrentAllianceEvent;
		int curDifficulty = eventData.AllianceModeData.CurrentDifficultyIndex;
		if (a_nodeIndex < eventData.m_episodeData.GetDifficulty(curDifficulty).Nodes.Count && eventData.AllianceModeData.ActiveEventSet != null && eventData.AllianceModeData.CurrentBattleGroup != null &&
			eventData.m_episodeData.GetDifficulty(curDifficulty).Nodes[a_nodeIndex].m_nodeFightList.Count > 0 && eventData.m_episodeData.GetDifficulty(curDifficulty).Nodes[a_nodeIndex].m_nodeFightList[0].m_opponentList.Count > 0)
		{

			EpisodeNode node = eventData.m_episodeData.GetDifficulty(curDifficulty).Nodes[a_nodeIndex];
			if (eventData.AllianceModeData.CurrentBattleGroup.userBattleGroupScore.ContainsKey(a_nodeIndex.ToString()))
			{
				BattleGroupNodeData nodeData = eventData.AllianceModeData.CurrentBattleGroup.userBattleGroupScore[a_nodeIndex.ToString()];
				eStatus status = nodeData.Status;
				if (status == eStatus.COMPLETED)
				{
					if (squadGiantObject != null) squadGiantObject.UpdateHealth(0.0f, 0.0f, true);
					else UpdateNode(status, false);
				}

				if (status == eStatus.ACTIVE || status == eStatus.UNLOCKED)
				{
					long remainingTime = nodeData.activeUserEndTime - GameManager.TimeInSeconds;

					if (remainingTime > 0)
					{
						labelTimeRemaining.enabled = true;
						labelUserName.enabled = true;
						labelUserName.text = nodeData.activeUserName;
						labelTimeRemaining.text = BriviTecMultiplayer.FormattedTime((int)remainingTime);

						StartCoroutine(DelayedUpdateNodeTimer(nodeData));
					}

					if (squadGiantObject != null)
					{
						float displayHealth = node.m_nodeFightList[0].m_opponentList[0].m_health - nodeData.TotalScore;
						// The defeated flag is set only when the remaining health is exactly 0.
						squadGiantObject.UpdateHealth(displayHealth, node.m_nodeFightList[0].m_opponentList[0].m_health, (displayHealth == 0));
					}
				}
			}
		}
		else
		{
			Debug.LogError(" Invalid UpdateEventSetNodes  " + a_nodeIndex);
		}
	}


	/// <summary>
	/// Refreshes the countdown label about once a second, recomputing the remaining time each pass,
	/// until the active user's end time is reached.
	/// </summary>
	private IEnumerator DelayedUpdateNodeTimer(BattleGroupNodeData bgNodeData)
	{
		long time = bgNodeData.activeUserEndTime - GameManager.TimeInSeconds;
		while (time > 0)
		{


			labelTimeRemaining.text = BriviTecMultiplayer.FormattedTime(time);
			time = bgNodeData.activeUserEndTime - GameManager.TimeInSeconds;
			yield return new WaitForSeconds(1);
		}
		yield break;
	}

	#endregion

	#region PROGRESS

	private void OnButton_Select()
	{
		// Raises selection with this node's index, which is -1 while the node is disabled.
		PanelMenuNodeSelect.OnSelectNodeEvent(_index);

    }

	private void OnButton_CoopPlayers()
	{
		// Passes the stored player list, which is null after ResetCoopNode.
		PanelMenuNodeSelect.OnDisplayPlayerListEvent(coopScores);
	}

	#endregion
}
