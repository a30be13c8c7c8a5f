/*
 * Draws an arrow-aiming arc. While aiming is true, each frame extends the landing distance and
 * apex height over lerpTime. It then moves two helper transforms that the CurveDrawer, added in
 * Start, uses as the curve's end and control point, and colours the line by charge state. Once
 * fully drawn, a countdown shakes the landing point and fires through BaseCharacterInput when it
 * runs out.
 */
using UnityEngine;

public class AimArcManager : ChronosEffectedBehaviour
{
	[HideInInspector]
	public CurveDrawer curveDrawer;

	public GameObject reticleObject;

	public bool maxDrawSpeedBoostEnabled = true;

	/// <summary>
	/// Seconds the arc stays at full draw before firing by itself; timer counts down only while
	/// timePercentage is at least 1.
	/// </summary>
	public float holdTimeBeforeRelease = 1.0f;
	private float endOfHold;
	/// <summary>
	/// Fraction of holdTimeBeforeRelease left on the timer when shaking starts; e.g. hold 1.0 and
	/// 0.3 start the jitter after 0.7 s at full draw.
	/// </summary>
	[Range(0f, 1f)]
	public float endShakePercent;
	public float shakeJitterSpeed;
	public float shakeJitterSize;
	public float lerpPercentage;
	private float timer;
	private Vector3 lerpToPos;
	private Vector3 offSetPosition;
	
	public float minDistance = 1.0f;
	public float maxDistance = 10.0f;
	public float minHeight = 1.0f;
	public float maxHeight = 10.0f;
	private float distance;

	public float lerpTime = 1.0f;
	public AnimationCurve lerpTimeVariationCurve;
	public AnimationCurve heightVariationCurve;
	private float timePercentage;

	public float apexHeight = 8.0f;
	public float endDepth = 5.0f;

	[HideInInspector]
	public bool aiming;
	[HideInInspector]
	public bool atMaxDraw;

	public Gradient defaultLineGradient;
	public Gradient fullyChargedGradient;

	public Material defaultMaterial;
	public Material fullyChargedMaterial;

	private Transform _curveStart;
	public Transform curveStart;
	private Transform curveEnd;
	private Transform curveCeiling;

	public int curveIterations = 20;

	[HideInInspector]
	public PhotonView m_PhotonView;

	private void Awake()
	{
		m_PhotonView = GetComponent<PhotonView>();
		timer = holdTimeBeforeRelease;
	}

	void Start()
	{
		CreateAndAssignObjects();
	}

	void Update()
	{
		if(aiming == true)
		{
			distance = 0.0f;
			// Grows by 1/lerpTime per second without clamping, so lerpTime 1 reaches full draw in
			// one second; Mathf.Lerp below clamps the eased value to 0..1.
			timePercentage += (1.0f / lerpTime) * timeline.deltaTime;
			float percentageAfterEase = Mathf.Lerp(0f, 1f, lerpTimeVariationCurve.Evaluate(timePercentage));

			distance = Mathf.Lerp(minDistance, maxDistance, percentageAfterEase);
			apexHeight = Mathf.Lerp(minHeight, maxHeight, heightVariationCurve.Evaluate(percentageAfterEase));
			// The end sits distance plus minDistance ahead and endDepth below; e.g. min 1 and max
			// 10 at eased 0.5 give 6.5 ahead and 5 down.
			curveEnd.position = transform.position + transform.TransformDirection(Vector3.forward) * (distance + minDistance) - Vector3.up * endDepth;
			// Half of the straight-line distance to the end, drop included (about 8.2 / 2 ≈ 4.1 in
			// that example), then raised by apexHeight.
			curveCeiling.position = (transform.position + transform.TransformDirection(Vector3.forward) * (Vector3.Distance(curveEnd.position, transform.position) / 2))
				+ Vector3.up * apexHeight;

			ArrowShake();

			if(atMaxDraw && maxDrawSpeedBoostEnabled)
			{
				curveDrawer.lineDisplay.colorGradient = fullyChargedGradient;
				curveDrawer.lineDisplay.material = fullyChargedMaterial;
			}
			else
			{
				curveDrawer.lineDisplay.colorGradient = defaultLineGradient;
				curveDrawer.lineDisplay.material = defaultMaterial;
			}
		}
		else
		{
			timePercentage = 0.0f;
			lerpPercentage = 0.0f;
			timer = holdTimeBeforeRelease;
			atMaxDraw = false;
		}

		curveDrawer.AimUpdate(aiming);
	}

	public void NetworkUpdateAimStatus(bool _aiming)
	{
		aiming = _aiming;
	}

	public void NetworkLerpUpdate(float _networkLerp, float _timePassed)
	{
		if(aiming == true)
		{
			// Extrapolates the sent progress by the time since it was sent; e.g. 0.4 sent 0.2 s
			// ago with lerpTime 1 targets 0.6, which the local value approaches at no more than
			// the draw rate.
			float b = _networkLerp + (1.0f / lerpTime) * _timePassed;
			b = Mathf.Clamp01(b);

			lerpPercentage = Mathf.MoveTowards(lerpPercentage, b, (1.0f / lerpTime) * timeline.deltaTime);
		}
	}

	private void CreateAndAssignObjects()
	{
		if(!curveStart)
		{
			curveStart = this.transform;
		}

		GameObject newCurveEnd = new GameObject();
		newCurveEnd.transform.position = Vector3.up * 100f;
		newCurveEnd.name = gameObject.name + "_CurveEnd";
		curveEnd = newCurveEnd.transform;

		GameObject newCurveCeiling = new GameObject();
		newCurveCeiling.transform.position = Vector3.up * 100f;
		newCurveCeiling.name = gameObject.name + "_CurveCeiling";
		curveCeiling = newCurveCeiling.transform;
		curveCeiling.parent = this.transform;
		curveEnd.parent = transform;
		curveDrawer = gameObject.AddComponent<CurveDrawer>();
		curveDrawer.start = curveStart;
		curveDrawer.end = curveEnd;
		curveDrawer.curveCeiling = curveCeiling;
		curveDrawer.reticleIndicator = reticleObject;
		curveDrawer.iterations = curveIterations;
	}

	void ArrowShake()
	{
		endOfHold = holdTimeBeforeRelease * endShakePercent;

		if(timePercentage >= 1)
		{
			atMaxDraw = true;
			timer -= timeline.deltaTime;

			if(timer <= endOfHold)
			{
				curveEnd.position -= offSetPosition;

				// Shadows the field: each jitter target is reached in endOfHold / shakeJitterSpeed
				// seconds, e.g. 0.3 / 3 = 0.1 s, before a new random horizontal target within
				// shakeJitterSize is chosen.
				float lerpTime = endOfHold / shakeJitterSpeed;
				lerpPercentage += (1.0f / lerpTime) * timeline.deltaTime;

				offSetPosition = new Vector3(Mathf.Lerp(offSetPosition.x, lerpToPos.x, lerpPercentage), offSetPosition.y, Mathf.Lerp(offSetPosition.z, lerpToPos.z, lerpPercentage));
				curveEnd.position += offSetPosition;

				if(lerpPercentage >= 1)
				{
					lerpPercentage = 0.0f;
					Vector2 randomInCircle = Random.insideUnitCircle * shakeJitterSize;
					lerpToPos = new Vector3(randomInCircle.x, 0, randomInCircle.y);
				}
			}

			// Timer and shake reset only when a BaseCharacterInput is on this object; otherwise
			// the timer keeps falling below zero.
			if(timer <= 0)
			{
				BaseCharacterInput characterInput = GetComponent<BaseCharacterInput>();

				if(characterInput != null)
				{
					timer = holdTimeBeforeRelease;
					lerpPercentage = 0.0f;

					if(maxDrawSpeedBoostEnabled)
						characterInput.ShootArrow(true);
					else
						characterInput.ShootArrow(false);
				}
			}
		}
		else
		{
			atMaxDraw = false;
		}

	}

	//Just a simple get Method.
	public Vector3 GetReticalPos()
	{
		return curveDrawer.GetReticalPos();
	}

	public Transform GetCurveStart()
	{
		return curveStart;
	}

	/// <summary>
	/// Before Start, curveDrawer is unset and CreateAndAssignObjects later hands it the stored
	/// curveStart.
	/// </summary>
	public void SetCurveStart(Transform newStart)
	{
		this.curveStart = newStart;

		if(curveDrawer)
			curveDrawer.start = newStart;
	}
} //class AimArcManager
