/*
 * Represents a combatant for targeting: it holds a team, cached sibling combat components, and
 * helpers for distance, angle, line of sight and target queries. OnEnable caches siblings and
 * registers with CombatManager, and OnDisable unregisters. Start applies the team through its
 * setter, so the shape collider's layer matches the team, and links the shape back to this object.
 * Team values are combined as bit flags, and TeamMaskToLayerMask shifts them into physics layer
 * bits for casts. Every Enumerate method refills one shared list, so each call overwrites the
 * previous result.
 */
using UnityEngine;
using System.Collections.Generic;

public class Targetable : MonoBehaviour 
{
	[SerializeField]
	private TeamType m_team;

	[SerializeField]
	private bool m_hidden;

	[SerializeField]
	private bool m_ignoreTargeting;

	[SerializeField]
	private TargetableShape m_shape;

	[SerializeField]
	private Transform m_aimTransform;

	[SerializeField]
	private bool m_useRadiusInCombat;

	[SerializeField]
	private float m_radius = 1.0f;

	[SerializeField]
	private bool m_ignoreLOS;

	private Destroyable m_destroyable;

	private Controller m_controller;

	private AIController m_aiController;

	private Protection m_protection;

	private AITarget m_aiTarget;

	/// <summary>
	/// Live team, copied from the serialized m_team in Awake; Team uses this field, while
	/// InitialTeam reads and writes m_team.
	/// </summary>
	private TeamType m_currentTeam;

	/// <summary>
	/// Shared result buffer for all Enumerate methods; callers must copy it before the next query
	/// on this object.
	/// </summary>
	private BetterList<Targetable> m_targetsQuery = new BetterList<Targetable>();

	private BetterList<AIController> m_exclusiveAiAttackers = new BetterList<AIController>();

	private int m_losLayerMask;

	public Destroyable Destroyable
	{
		get { return m_destroyable; }
	}

	public Controller Controller
	{
		get { return m_controller; }
	}

	public AIController AIController
	{
		get { return m_aiController; }
	}

	public Protection Protection
	{
		get { return m_protection; }
	}

	public AITarget AITarget
	{
		get { return m_aiTarget; }
	}

	public Transform AimTransform
	{
		// ReferenceEquals bypasses Unity's overloaded null, which works because Awake turns a
		// missing serialized reference into a real null.
		get { return !ReferenceEquals(m_aimTransform, null) ? m_aimTransform : transform; }
	}

	public TargetableShape Shape
	{
		get { return m_shape; }
	}
	
	public float Radius
	{
		get { return m_radius; }
		set { m_radius = value; }
	}
	
	public bool UseRadiusInCombat
	{
		get { return m_useRadiusInCombat; }
	}

	public bool IgnoreLOS
	{
		get { return m_ignoreLOS; }
	}

	public BetterList<AIController> ExclusiveAiAttackers
	{
		get { return m_exclusiveAiAttackers; }
	}

	public bool Hidden
	{
		get { return m_hidden; }
		set { m_hidden = value; }
	}

	public bool IgnoreTargeting
	{
		get { return m_ignoreTargeting; }
		set { m_ignoreTargeting = value; }
	}

	public TeamType Team
	{
		get { return m_currentTeam; }
		set 
		{
			m_currentTeam = value;

			if(m_shape != null)
			{
				// Moves the shape onto the layer named after the team, e.g. "Player"; a team with
				// no layer of that name makes NameToLayer return -1.
				m_shape.gameObject.layer = LayerMask.NameToLayer(m_currentTeam.ToString());
			}
		}
	}

	public TeamType InitialTeam
	{
		get { return m_team; }
		set { m_team = value; }
	}

	public int LOSLayerMask
	{
		get{ return m_losLayerMask; }
	}

	public bool IsSelectable
	{
		// Reads the cached Destroyable directly, so this throws when the object has none.
		get { return !Destroyable.IsDead; }
	}

	void Awake()
	{
		m_currentTeam = m_team;
		// The mask starts at zero, so after Awake it holds only the Default layer bit, which
		// CheckLOS uses.
		m_losLayerMask |= (1 << LayerMask.NameToLayer("Default"));

		// Unity's == treats a missing reference as null; assigning null makes it a real null for
		// AimTransform's ReferenceEquals test.
		if (m_aimTransform == null)
		{
			m_aimTransform = null;
		}
	}

	void OnEnable()
	{
		m_destroyable = GetComponent<Destroyable>();
		m_controller = GetComponent<Controller>();
		m_protection = GetComponent<Protection>();
		m_aiTarget = GetComponent<AITarget>();
		// Null unless the Controller is an AIController.
		m_aiController = m_controller as AIController;

		// A target enabled while no CombatManager exists is not registered by this call.
		if(CombatManager.Instance)
		{
			CombatManager.Instance.AddTarget(this);
		}

		if(m_shape)
		{
			m_shape.gameObject.SetActive(true);
		}
	}

	void OnDisable()
	{
		if(m_shape)
		{
			m_shape.gameObject.SetActive(false);
		}

		if(CombatManager.Instance)
		{
			CombatManager.Instance.RemoveTarget(this);
		}
	}

	void Start()
	{
		// Re-assigning through the setter applies the team's layer to the shape, which Awake only
		// stored.
		Team = m_currentTeam;
		
		if(m_shape != null)
		{
			m_shape.targetable = this;
		}
	}

	public static int TeamMaskToLayerMask(TeamType teamMask)
	{
		// Team bits map to physics layers from 11 up, e.g. a mask of 1 becomes 1 << 11 = 2048.
		return (int)teamMask << 11;
	}
	
	public static int TeamMaskToLayerMask(int teamMask)
	{
		return teamMask << 11;
	}

	/// <summary>
	/// Checks run in priority order: self, then enemy, then neutral, and anything left, including
	/// None, counts as Ally.
	/// </summary>
	public RelationshipType GetRelationship(Targetable other)
	{
		if(ReferenceEquals(other, this))
		{
			return RelationshipType.Self;
		}

		if(IsEnemy(other))
		{
			return RelationshipType.Enemy;
		}

		if(IsNeutral(other))
		{
			return RelationshipType.Neutral;
		}

		return RelationshipType.Ally;
	}

	public TeamType GetOppositeTeam()
	{
		// Only Enemy and Player swap; Neutral, None or combined values give None.
		switch(m_currentTeam)
		{
			case TeamType.Enemy:	return TeamType.Player;
			case TeamType.Player:	return TeamType.Enemy;
		}

		return TeamType.None;
	}
	
	public TeamType GetEnemyTeams()
	{
		// Neutral treats both Player and Enemy as enemies, but neither counts Neutral;
		// GetOpposingTeams adds Neutral for them.
		switch(m_currentTeam)
		{
			case TeamType.Enemy:	return TeamType.Player;
			case TeamType.Player:	return TeamType.Enemy;
			case TeamType.Neutral: 	return TeamType.Player | TeamType.Enemy;
		}
		
		return TeamType.None;
	}
	
	public TeamType GetOpposingTeams()
	{
		switch(m_currentTeam)
		{
			case TeamType.Enemy:	return TeamType.Player | TeamType.Neutral;
			case TeamType.Player:	return TeamType.Enemy  | TeamType.Neutral;
			case TeamType.Neutral: 	return TeamType.Player | TeamType.Enemy;
		}
		
		return TeamType.None;
	}
	
	/// <summary>
	/// Example: for a Neutral caller the mask is Player|Enemy, so an Enemy target passes and a
	/// Neutral target fails.
	/// </summary>
	public bool IsEnemy(Targetable other)
	{
		// True only when the other has a team and every bit of it is inside this side's enemy mask.
		return other.m_currentTeam != TeamType.None && (other.m_currentTeam & GetEnemyTeams()) == other.m_currentTeam;
	}

	public bool IsNeutral(Targetable other)
	{
		return other.m_currentTeam == TeamType.Neutral;
	}

	public bool IsAlly(Targetable other)
	{
		// Exact team equality, unlike IsEnemy's mask test.
		return other.m_currentTeam == m_currentTeam;
	}

	/// <summary>
	/// Cheap rejections run first; a target passes only when enabled, active, unhidden, alive, and
	/// enemy, neutral or teamless.
	/// </summary>
	public bool CanAttack(Targetable other)
	{
		if(ReferenceEquals(this, other))
		{
			return false;
		}

		// Only a true null is caught here, not a destroyed Unity object.
		if(ReferenceEquals(other, null))
		{
			return false;
		}

		if(!other.enabled)
		{
			return false;
		}

		// activeSelf ignores parents, so a target under an inactive parent still passes this
		// check.
		if(!other.gameObject.activeSelf)
		{
			return false;
		}

		if(other.Hidden)
		{
			return false;
		}

		if(ReferenceEquals(other.Destroyable, null))
		{
			return false;
		}

		if(other.Destroyable.IsDead)
		{
			return false;
		}

		return IsEnemy(other) || IsNeutral(other) || other.m_currentTeam == TeamType.None;
	}

	/// <summary>
	/// Horizontal distance only (X and Z) minus the other's radius squared when it uses one; e.g.
	/// dx 3, dz 4, radius 1 gives 25 - 1 = 24, and the result goes negative inside the radius.
	/// </summary>
	public float DistanceSq(Targetable a_other)
	{
		Vector3 a = AimTransform.position;
		Vector3 b = a_other.AimTransform.position;
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		
		float radius = a_other.UseRadiusInCombat ? a_other.Radius : 0.0f;
		return (dx * dx) + (dz * dz) - (radius * radius);
	}

	public float Distance(Targetable a_other)
	{
		// Negatives clamp to zero before the square root, so being inside a radius reads as
		// distance 0.
		return Mathf.Sqrt(Mathf.Max(0.0f, DistanceSq(a_other)));
	}

	/// <summary>
	/// Same as the instance version but measured from an arbitrary point; only a_other's radius
	/// applies.
	/// </summary>
	public static float DistanceSq(Targetable a_other, Vector3 a_position)
	{
		Vector3 a = a_position;
		Vector3 b = a_other.AimTransform.position;
		float dx = a.x - b.x;
		float dz = a.z - b.z;

		float radius = a_other.UseRadiusInCombat ? a_other.Radius : 0.0f;
		return (dx * dx) + (dz * dz) - (radius * radius);
	}
	
	public static float Distance(Targetable a_other, Vector3 a_position)
	{
		return Mathf.Sqrt(Mathf.Max(0.0f, DistanceSq(a_other, a_position)));
	}

	public float Angle(Targetable a_other)
	{
		return Angle(a_other, AimTransform.forward);
	}

	public float Angle(Targetable a_other, Vector3 a_forward)
	{
		Vector3 a = AimTransform.position;
		Vector3 b = a_other.AimTransform.position;

		// Flattening both points to Y = 0 keeps height difference out of the angle.
		Vector3 a2 = new Vector3(a.x, 0.0f, a.z);
		Vector3 b2 = new Vector3(b.x, 0.0f, b.z);
		
		return MathUtils.QuickAngle(a_forward, (b2 - a2).normalized);
	}

	public static float Angle(Targetable a_other, Vector3 a_position, Vector3 a_forward)
	{
		Vector3 a = a_position;
		Vector3 b = a_other.AimTransform.position;

		float dx = b.x - a.x;
		float dz = b.z - a.z;
		float magSq = (dx * dx) + (dz * dz);
		
		// Coincident points return 0 instead of normalising a zero vector.
		if(magSq > Mathf.Epsilon)
		{
			float mag = 1.0f / Mathf.Sqrt(magSq);
			Vector3 dir = new Vector3(dx * mag, 0.0f, dz * mag);

			return MathUtils.QuickAngle(a_forward, dir);
		}
		
		return 0.0f;
	}

	public bool LOS(Targetable a_target)
	{
		// Goes through LOSManager; CheckLOS below is the direct Linecast.
		return LOSManager.Instance.Check(this, a_target);
	}

	public bool CheckLOS(Targetable a_target)
	{
		Vector3 a = AimTransform.position;
		Vector3 b = a_target.AimTransform.position;

		RaycastHit hit;
		// Only layers in LOSLayerMask can block; no hit at all means clear sight.
		if(Physics.Linecast(a, b, out hit, LOSLayerMask))
		{
			Transform hitTransform = hit.collider.transform;
			// A blocking hit still counts as clear when ObjectUtils.HasParent relates the hit
			// collider to the target in either order, or to this object.
			if
			(
				ObjectUtils.HasParent(hitTransform, a_target.transform) ||
				ObjectUtils.HasParent(a_target.transform, hitTransform) ||
				ObjectUtils.HasParent(hitTransform, this.transform)
			)
			{
				return true;
			}
		}
		else
		{
			return true;
		}

		return false;
	}

	public BetterList<Targetable> EnumerateAll(TeamType a_teamMask)
	{
		m_targetsQuery.Clear();
		
		// Requires CombatManager.Instance to exist, unlike the guarded OnEnable.
		List<Targetable> targets = CombatManager.Instance.Targets;
		for(int i = 0, imax = targets.Count; i < imax; ++i)
		{
			Targetable target = targets[i];
			// Any shared bit qualifies, e.g. mask Player|Enemy accepts both teams; the caller
			// itself is excluded.
			if((target.m_currentTeam & a_teamMask) != 0 && !ReferenceEquals(target, this))
			{
				m_targetsQuery.Add(target);
			}
		}

		return m_targetsQuery;
	}
	
	public BetterList<Targetable> EnumerateAllAliveUnHidden(TeamType a_teamMask)
	{
		m_targetsQuery.Clear();
		
		List<Targetable> targets = CombatManager.Instance.Targets;
		for(int i = 0, imax = targets.Count; i < imax; ++i)
		{
			Targetable target = targets[i];
			// Reads IsDead directly, so every registered target needs a Destroyable.
			if((target.m_currentTeam & a_teamMask) != 0 && !ReferenceEquals(target, this) && !target.Destroyable.IsDead && !target.Hidden)
			{
				m_targetsQuery.Add(target);
			}
		}
		
		return m_targetsQuery;
	}

	public BetterList<Targetable> EnumerateWithinRadius(float a_radius, TeamType a_teamMask)
	{
		m_targetsQuery.Clear();
		
		float rsq = a_radius * a_radius;
		Vector3 position = AimTransform.position;
		
		List<Targetable> targets = CombatManager.Instance.Targets;
		for(int i = 0, imax = targets.Count; i < imax; ++i)
		{
			Targetable target = targets[i];
			// The target's radius squared is subtracted first, e.g. range 5, centre 5.5 away,
			// radius 3: 30.25 - 9 = 21.25 ≤ 25, so it's included.
			if((target.m_currentTeam & a_teamMask) != 0 && !ReferenceEquals(target, this) && DistanceSq(target, position) <= rsq)
			{
				m_targetsQuery.Add(target);
			}
		}
		
		return m_targetsQuery;
	}
	
	public BetterList<Targetable> EnumerateWithinRadiusLOS(float a_radius, TeamType a_teamMask)
	{
		m_targetsQuery.Clear();
		
		float rsq = a_radius * a_radius;
		Vector3 position = AimTransform.position;
		
		List<Targetable> targets = CombatManager.Instance.Targets;
		for(int i = 0, imax = targets.Count; i < imax; ++i)
		{
			Targetable target = targets[i];
			// Short-circuit order means LOS runs only for targets that passed the team and range
			// checks.
			if((target.m_currentTeam & a_teamMask) != 0 && !ReferenceEquals(target, this) && DistanceSq(target, position) <= rsq && LOS(target))
			{
				m_targetsQuery.Add(target);
			}
		}
		
		return m_targetsQuery;
	}

	public BetterList<Targetable> EnumerateWithinCast(Vector3 a_direction, float a_length, float a_radius, float a_height, TeamType a_teamMask)
	{
		m_targetsQuery.Clear();
		
		RaycastHit[] hits = null;
		// A positive radius and height sweep a capsule rising a_height from this transform's
		// position; otherwise a ray from the aim point is used.
		if(a_radius > 0.0f && a_height > 0.0f)
		{
			Vector3 bottom = transform.position;
			Vector3 top = bottom + (Vector3.up * a_height);

			// Only colliders on team layers can be hit, which are the shapes the Team setter moved
			// there.
			hits = Physics.CapsuleCastAll(bottom, top, a_radius, a_direction, a_length, Targetable.TeamMaskToLayerMask(a_teamMask));
		}
		else
		{
			hits = Physics.RaycastAll(AimTransform.position, a_direction, a_length, Targetable.TeamMaskToLayerMask(a_teamMask));
		}
		
		if(hits != null)
		{
			foreach(RaycastHit hit in hits)
			{
				Collider collider = hit.collider;
				if(collider != null)
				{
					TargetableShape targetableShape = collider.GetComponent<TargetableShape>();
					if(targetableShape != null)
					{
						Targetable targetable = targetableShape.targetable;
						// Unity's overloaded != also skips destroyed targets, unlike the
						// ReferenceEquals checks elsewhere.
						if(targetable != null && targetable != this)
						{
							m_targetsQuery.Add(targetable);
						}
					}
				}
			}
		}
		
		return m_targetsQuery;
	}
}
