/*
 * Drives a day cycle for the scene's main directional light, ambient lighting and a procedural
 * skybox material from a shared network clock. Start fills seven-entry keyframe tables and the
 * segment end times in DayTimer. Init then applies keyframe 0, spawns a sun flare under the light
 * and caches the shader property IDs. Each frame Update wraps the elapsed time into one day and
 * finds the segment that holds it. Every checkTimeCount seconds it calls SetState to blend
 * neighbouring keyframes, or SetNightState to hold mostly keyframe 6 late at night. All tables
 * share one index, so entry i of each belongs to the same keyframe.
 */
using UnityEngine;

public class EnviromentState : MonoBehaviour {
	public Light directLight;
	public Material skyBox;
	/// <summary>
	/// Seconds accumulated since the last lighting update. Every segment branch in Update shares
	/// it, and it is reset to 0 each time an update is applied.
	/// </summary>
	float checkTime;
    
	public float[] DayTimer;//各个时间点
	float curtime;//当前时间
	public Color[]	lightColor;//灯光颜色
	public float[]	lightIntensity;//灯光强度
	public float[]	lightDir;
	public Color[]	ambientColor;//环境光颜色
	public float[]	ambientIntensity;//环境光强度
	/// <summary>
	/// Shader property IDs, filled in Init by Shader.PropertyToID so SetState and SetNightState can
	/// set skybox values by ID; they hold 0 until Init runs.
	/// </summary>
	int SunsizeID;
	int AtmoshpereThicknessID;//大气厚度
	int SkyTintID;
	int GroundID;
	int ExposureID;
	public float[] skyBox_sunsize;
	public float[] skyBox_atomspere;
	public Color[] skyBox_skytint;
	public Color[] skyBox_ground;
	public float[] skyBox_exposure;

	public GameObject sunFlarePrefab;
	/// <summary>
	/// Instance of sunFlarePrefab created in Init and parented to directLight; SetState and
	/// SetNightState show or hide it by the light's pitch.
	/// </summary>
	GameObject sunFlare;

	/// <summary>
	/// Lighting only changes once more than this many seconds have accumulated, so it steps rather
	/// than updating every frame; the first update after Start comes at least 10 s in, showing the
	/// Init values until then.
	/// </summary>
	public float checkTimeCount = 10f;//检测的时间间隔
	/// <summary>
	/// Scales every DayTimer entry, but only when it is set before Start, because the array is
	/// built once there.
	/// </summary>
	float DayTimerFactor = 1f;

	void Start()
	{
		// Looks the light up by scene object name, replacing any inspector assignment; if no
		// object has that name, Start throws a null reference.
		directLight = GameObject.Find ("zhudengguang").GetComponent<Light> ();
        
		// These tables overwrite any inspector values. Each has seven entries, one per keyframe,
		// and SetState reads index+1, so entry 6 blends into entry 0.
		lightColor = new Color[]{
			new Color(188f/255,191f/255,191f/255,1),
			new Color(166f/255,246f/255,253f/255,1),
			new Color(1,1,1,1),
			new Color(222f/255,222f/255,222f/255,1),
			new Color(1,130f/255,60f/255,1),
			new Color(20f/255,20f/255,20f/255,1),
			new Color(12f/255,12f/255,12f/255,1)
		};
		lightIntensity = new float[]{ 0.5f, 0.8f, 1.4f, 1.4f, 1.0f, 0.6f, 0.2f };
		// Pitch in degrees around the light's x axis for each keyframe; unlike the colours and
		// intensities it is applied without blending.
		lightDir = new float[]{ 30, 30, 80, 100, 150, 170, 0 };
		ambientColor = new Color[]{
			new Color(1,1,1,1),
			new Color(1,1,1,1),
			new Color(1,1,1,1),
			new Color(220f/255,220f/255,220f/255,1),
			new Color(200f/255,200f/255,200f/255,1),
			new Color(170f/255,170f/255,170f/255,1),
			new Color(158f/255,158f/255,158f/255,1)
		};
		ambientIntensity = new float[]{ 0.6f, 1.0f, 1.2f, 1.0f, 0.8f, 0.5f, 0.4f };

		skyBox_sunsize = new float[]{ 0.1f, 0.001f, 0.001f, 0.001f, 0.001f, 0.001f, 0.001f };
		skyBox_atomspere = new float[]{ 1, 0.65f, 0.77f, 0.77f, 2.2f, 0.65f, 0.65f };
		skyBox_skytint = new Color[]{
			new Color(230f/255,230f/255,230f/255,1),
			new Color(63f/255,175f/255,253f/255,1),
			new Color(63f/255,175f/255,255f/255,1),
			new Color(63f/255,175f/255,230f/255,1),
			new Color(78f/255,79f/255,71f/255,1),
			new Color(100f/255,100f/255,100f/255,1),
			new Color(5f/255,5f/255,5f/255,1)
		};
		skyBox_ground = new Color[]{
			new Color(9f/255,109f/255,193f/255,1),
			new Color(9f/255,109f/255,193f/255,1),
			new Color(9f/255,109f/255,193f/255,1),
			new Color(9f/255,109f/255,193f/255,1),
			new Color(9f/255,109f/255,193f/255,1),
			new Color(9f/255,109f/255,193f/255,1),
			new Color(9f/255,109f/255,193f/255,1)
		};
		skyBox_exposure = new float[]{ 0.2f, 0.8f, 1.2f, 1.2f, 1.4f, 0.3f, 0.1f };

		// Segment end times in seconds into the day, in ascending order; segment i runs from
		// DayTimer[i-1] (or 0 for i = 0) to DayTimer[i], e.g. segment 2 covers 120 to 420.
		DayTimer = new float[]{
			60f * DayTimerFactor,
			120f * DayTimerFactor,
			420f * DayTimerFactor ,
			720f * DayTimerFactor,
			780f * DayTimerFactor,
			840f * DayTimerFactor,
			1200f * DayTimerFactor
		};//一天的时间定为20分钟，该数组为划分的时间点
		// Init reads entry 0 of the tables, so it has to follow their construction.
		Init ();
	}

	void Init()
	{
		directLight.color = lightColor[0];
		directLight.intensity = lightIntensity[0];
		directLight.transform.localEulerAngles = new Vector3(lightDir[0],0,0);
		// With the light at the origin, the flare at local z -400 sits 400 units opposite the
		// light's forward direction, so pitching the light swings the flare across the sky.
		directLight.transform.position = Vector3.zero;
		sunFlare = GameObject.Instantiate (sunFlarePrefab, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
		sunFlare.transform.parent = directLight.transform;
		sunFlare.transform.localPosition = new Vector3 (0, 0, -400);
		sunFlare.transform.localEulerAngles = new Vector3 (0, 0, 0);
        
		RenderSettings.ambientIntensity = ambientIntensity[0];
		RenderSettings.ambientSkyColor = ambientColor[0];
		SunsizeID = Shader.PropertyToID ("_SunSize");
		AtmoshpereThicknessID = Shader.PropertyToID ("_AtmosphereThickness");
		SkyTintID = Shader.PropertyToID ("_SkyTint");
		GroundID = Shader.PropertyToID ("_GroundColor");
		ExposureID = Shader.PropertyToID ("_Exposure");
		skyBox.SetFloat (SunsizeID, skyBox_sunsize[1]);
		skyBox.SetFloat (AtmoshpereThicknessID, skyBox_atomspere[0]);
		skyBox.SetColor (SkyTintID, skyBox_skytint[0]);
		skyBox.SetColor (GroundID, skyBox_ground[0]);
		skyBox.SetFloat (ExposureID, skyBox_exposure[0]);
	}

	void Update()
	{
        // No lighting changes happen until the global network info exists and pastTime is
        // positive.
        if (JBNetworkGlobalInfo.mInstance == null)
        {
            return;
        }
        if (JBNetworkGlobalInfo.mInstance.pastTime > 0)
        {
            // Wraps the elapsed day/night time into a single day; a wrapped value of 300, for
            // example, lands in segment 2 (120 to 420). A value above DayTimer[6] matches no
            // branch and leaves the lighting as it was.
            curtime = JBNetworkGlobalInfo.mInstance.dayOrNightPastTime % JBNetworkGlobalInfo.dayTime;
            if (curtime <= DayTimer[0])//过0时
            {
                checkTime += Time.deltaTime;
                if (checkTime > checkTimeCount)
                {
                    checkTime = 0f;
                    SetState(0);
                }
            }
            else if (curtime <= DayTimer[1])//过1
            {
                checkTime += Time.deltaTime;
                if (checkTime > checkTimeCount)
                {
                    checkTime = 0f;
                    SetState(1);
                }
            }
            else if (curtime <= DayTimer[2])//过2
            {
                checkTime += Time.deltaTime;
                if (checkTime > checkTimeCount)
                {
                    checkTime = 0f;
                    SetState(2);
                }
            }
            else if (curtime <= DayTimer[3])//过3
            {
                checkTime += Time.deltaTime;
                if (checkTime > checkTimeCount)
                {
                    checkTime = 0f;
                    SetState(3);
                }
            }
            else if (curtime <= DayTimer[4])//过4
            {
                checkTime += Time.deltaTime;
                if (checkTime > checkTimeCount)
                {
                    checkTime = 0f;
                    SetState(4);
                }
            }
            else if (curtime <= DayTimer[5])//过5
            {
                checkTime += Time.deltaTime;
                if (checkTime > checkTimeCount)
                {
                    checkTime = 0f;
                    SetState(5);
                }
            }
            else if (curtime <= DayTimer[6])
            {
                checkTime += Time.deltaTime;
                if (checkTime > checkTimeCount)
                {
                    checkTime = 0f;
                    // Splits the last segment at 90 percent: with the default times that is 840 +
                    // 360 * 0.9 = 1164. Above 1164, SetState(6) blends keyframe 6 toward keyframe
                    // 0; before it, SetNightState(5) holds keyframe 6 values.
                    if (curtime > DayTimer[5] + (DayTimer[6] - DayTimer[5]) * 0.9f)
                    {
                        SetState(6);
                    }
                    else
                    {
                        SetNightState(5);
                    }
                }
            }
        }
	}

	/// <summary>
	/// Blends keyframe index toward index+1 (6 wraps to 0) by t = (curtime - start) /
	/// (DayTimer[index] - start), where start is DayTimer[index-1], or 0 for index 0. Example:
	/// curtime 270 in segment 2 gives t = 150 / 300 = 0.5, so light intensity is Lerp(1.4, 1.4) =
	/// 1.4 and ambient intensity Lerp(1.2, 1.0) = 1.1. Lerp clamps t to 0..1, and the pitch is set
	/// without blending.
	/// </summary>
	void SetState(int index)
	{
		directLight.color = Color.Lerp(lightColor[index],lightColor[index+1 <=6 ? index+1 : 0],(curtime - (index-1 >= 0?DayTimer[index - 1]:0f)) / (DayTimer[index] - (index-1 >= 0?DayTimer[index - 1]:0f)));
		directLight.intensity = Mathf.Lerp(lightIntensity[index],lightIntensity[index+1<=6?index+1:0],(curtime - (index-1 >= 0?DayTimer[index - 1]:0f)) / (DayTimer[index] - (index-1 >= 0?DayTimer[index - 1]:0f)));
		directLight.transform.localEulerAngles = new Vector3( lightDir[index],0,0);
		// The flare shows while the pitch reads between 29 and 151 degrees. With the table values,
		// keyframes 0 to 4 show it, and keyframes 5 (170) and 6 (0) hide it; checking activeSelf
		// first skips redundant SetActive calls.
		if(directLight.transform.localEulerAngles.x >= 29 && directLight.transform.localEulerAngles.x <= 151) 
		{
			if(!sunFlare.activeSelf)
			{
				sunFlare.SetActive(true);
			}
		}
		else
		{
			if(sunFlare.activeSelf)
			{
				sunFlare.SetActive(false);
			}
		}

		RenderSettings.ambientIntensity = Mathf.Lerp(ambientIntensity[index],ambientIntensity[index+1<=6 ? index+1 :0],(curtime - (index-1 >= 0?DayTimer[index - 1]:0f)) / (DayTimer[index] - (index-1 >= 0?DayTimer[index - 1]:0f)));
		RenderSettings.ambientSkyColor = Color.Lerp(ambientColor[index],ambientColor[index+1<=6? index+1 :0],(curtime - (index-1 >= 0?DayTimer[index - 1]:0f)) / (DayTimer[index] - (index-1 >= 0?DayTimer[index - 1]:0f)));

		skyBox.SetFloat(SunsizeID,skyBox_sunsize[index+1 <= 6 ? index+1 : 0]);
		skyBox.SetFloat(AtmoshpereThicknessID,Mathf.Lerp(skyBox_atomspere[index],skyBox_atomspere[index+1<=6?index+1:0],(curtime - (index-1 >= 0?DayTimer[index - 1]:0f)) / (DayTimer[index] - (index-1 >= 0?DayTimer[index - 1]:0f))));
		skyBox.SetColor(SkyTintID,Color.Lerp(skyBox_skytint[index],skyBox_skytint[index+1<=6?index+1:0],(curtime - (index-1 >= 0?DayTimer[index - 1]:0f)) / (DayTimer[index] - (index-1 >= 0?DayTimer[index - 1]:0f))));
		skyBox.SetColor(GroundID,Color.Lerp(skyBox_ground[index],skyBox_ground[index+1<=6?index+1:0],(curtime - (index-1 >= 0?DayTimer[index - 1]:0f)) / (DayTimer[index] - (index-1 >= 0?DayTimer[index - 1]:0f))));
		skyBox.SetFloat(ExposureID,Mathf.Lerp(skyBox_exposure[index],skyBox_exposure[index+1<=6?index+1:0],(curtime - (index-1 >= 0?DayTimer[index - 1]:0f)) / (DayTimer[index] - (index-1 >= 0?DayTimer[index - 1]:0f))));
	}

	/// <summary>
	/// Applies keyframe index+1 directly with no blending, except the pitch, which takes
	/// lightDir[index]. Update calls it with 5, so most values come from entry 6 while the pitch
	/// stays at 170 and the flare is hidden.
	/// </summary>
	void SetNightState(int index)
	{
		directLight.color = lightColor[index + 1];
		directLight.intensity = lightIntensity[index + 1];
		directLight.transform.localEulerAngles = new Vector3( lightDir[index],0,0);
		if(directLight.transform.localEulerAngles.x >= 29 && directLight.transform.localEulerAngles.x <= 151) 
		{
			if(!sunFlare.activeSelf)
			{
				sunFlare.SetActive(true);
			}
		}
		else
		{
			if(sunFlare.activeSelf)
			{
				sunFlare.SetActive(false);
			}
		}

		RenderSettings.ambientIntensity = ambientIntensity[index+1];
		RenderSettings.ambientSkyColor = ambientColor[index+1];

		skyBox.SetFloat(SunsizeID,skyBox_sunsize[index+1]);
		skyBox.SetFloat(AtmoshpereThicknessID,skyBox_atomspere[index+1]);
		skyBox.SetColor(SkyTintID,skyBox_skytint[index+1]);
		skyBox.SetColor(GroundID,skyBox_ground[index+1]);
		skyBox.SetFloat(ExposureID,skyBox_exposure[index+1]);
	}
}
