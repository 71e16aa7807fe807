/*
 * When m_isDirty is set, Start bends a straight segment onto the Bezier path in the sibling
 * RoadCurve object. It remaps the road mesh vertices along the curve, moves obstacles and bonuses
 * onto it and turns them to its heading. If SeaSide exists, it merges, bends and welds the island
 * tiles and bends the jungle planes. Control points 0 and 2 give the segment's start and end, and
 * their z gap is the length used throughout.
 */
using UnityEngine;

public class RoadPlaneBender : MonoBehaviour
{
	public enum ERoadDirection
	{
		eRoadNorth,
		eRoadEast,
		eRoadSouth,
		eRoadWest
	}
	BezierCurveManager m_bezierMgr;
	Mesh m_roadMesh;
	Vector3[] m_initVertices;
	Vector3 m_bezOldPos;
	GameObject m_roadPath;
	/// <summary>
	/// Start does nothing unless this is set, and clears it when done.
	/// </summary>
	public bool m_isDirty;
	public ERoadDirection m_roadDirection = ERoadDirection.eRoadNorth;
		
	void Awake()
	{
		if( GetComponent<Renderer>() != null )
		{
			GetComponent<Renderer>().receiveShadows = true;
			GetComponent<Renderer>().castShadows = true;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		if( !m_isDirty )
			return;
		
		m_roadPath = transform.parent.FindChild("RoadCurve").gameObject;
		m_bezierMgr = m_roadPath.GetComponent<BezierCurveManager>();
		m_bezierMgr.CalculateDistances();
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		// Reading mesh gives this object its own mesh instance, so bending it leaves the shared
		// asset untouched.
		m_roadMesh = meshFilter.mesh;
		m_initVertices = m_roadMesh.vertices;
        m_bezOldPos = Vector3.zero;		
		
		Transform fromTransform = m_bezierMgr.transform.GetChild(0);
		Transform toTransform = m_bezierMgr.transform.GetChild(2);
		
		// A vertex's z is offset by half this length, so with a length of 20 a vertex at local z
		// -10 samples curve distance 0 and one at +10 samples distance 20.
		float distance = Mathf.Abs(fromTransform.localPosition.z - toTransform.localPosition.z);
		float maxStepFactors = m_bezierMgr.MaxDistance / distance;
		Vector3[] workVertices = m_roadMesh.vertices;
		int VerticesPerStep = workVertices.Length / 2;
		
		float planeDistance = Mathf.Abs(workVertices[0].z - workVertices[workVertices.Length - 1].z);
		float newStepValue = planeDistance / distance; 
		float deltaStepTime = m_bezierMgr.SecondsForFullLoop / VerticesPerStep;
		for (int i = 0; i < VerticesPerStep * 2; i++) 
		{
			Vector3 pos = transform.InverseTransformPoint(m_bezierMgr.GetPositionAtDistance(m_initVertices[i].z + distance/2.0f, 0));
			// The curve point is brought into local space, and the vertex's own x is kept as a
			// sideways offset widened by 1.2.
			workVertices[i].x = pos.x + 1.2f * m_initVertices[i].x;
			workVertices[i].z = pos.z;
        }
		
		// Pins the last two vertices to the start point's z and the first two to the end point's
		// z, which relies on the mesh listing its end rows in that order.
		workVertices[workVertices.Length - 2].z = fromTransform.localPosition.z;
		workVertices[workVertices.Length - 1].z = fromTransform.localPosition.z;
		workVertices[0].z = toTransform.localPosition.z;
		workVertices[1].z = toTransform.localPosition.z;
		
		m_roadMesh.vertices = workVertices;
		m_roadMesh.RecalculateBounds();
		m_roadMesh.RecalculateNormals();
		m_roadMesh.Optimize();
		
		Transform obstaclesParent = transform.parent.FindChild("Obstacles");
		for( int i = 0; i < obstaclesParent.childCount; i++ )
		{
			Transform child = obstaclesParent.GetChild(i);
			
			// For Shake-named obstacles, the first child is moved instead of the holder.
			if( child.name.Contains("Shake") )
				child = child.GetChild(0);
			
			// Distance is a straight z difference from the start point, placed onto the curve;
			// dividing it by MaxDistance gives the time at which the heading is sampled.
			float distanceFromStart = child.position.z - fromTransform.position.z;
			Vector3 pos = m_bezierMgr.GetPositionAtDistance( distanceFromStart, 0 );
			
			float timeFromStart = distanceFromStart / m_bezierMgr.MaxDistance;
			// Heading comes from a forward chord of 0.02. Past SecondsForFullLoop - 0.03, a
			// backward chord is used so that neither sample lies after timeFromStart.
			float angle = CalcAngleForTime(m_bezierMgr, timeFromStart, timeFromStart + 0.02f);
			
			if( timeFromStart >= m_bezierMgr.SecondsForFullLoop - 0.03f )
			{
				angle = CalcAngleForTime(m_bezierMgr, timeFromStart - 0.02f, timeFromStart);
			}
			
			Quaternion rot = child.localRotation;
			Vector3 rotEuler = rot.eulerAngles;
			rotEuler.y += angle;
			rot.eulerAngles = rotEuler;
			child.localRotation = rot;
			
			// The child's local x stays as a sideways offset from the curve point, and its local y
			// becomes its height.
			child.position = new Vector3( pos.x + child.localPosition.x, child.localPosition.y, pos.z );
		}
		
		Transform bonusesParent = transform.parent.FindChild("BonucesParent");
		if( bonusesParent != null )
		{
			for( int i = 0; i < bonusesParent.childCount; i++ )
			{
				Transform child = bonusesParent.GetChild(i);
				
				float distanceFromStart = child.position.z - fromTransform.position.z;
				Vector3 pos = m_bezierMgr.GetPositionAtDistance( distanceFromStart, 0 );
				
				float timeFromStart = distanceFromStart / m_bezierMgr.MaxDistance;
				float angle = CalcAngleForTime(m_bezierMgr, timeFromStart, timeFromStart + 0.02f);
				
				if( timeFromStart >= m_bezierMgr.SecondsForFullLoop - 0.03f )
				{
					angle = CalcAngleForTime(m_bezierMgr, timeFromStart - 0.02f, timeFromStart);
				}
								
				Quaternion rot = child.localRotation;
				Vector3 rotEuler = rot.eulerAngles;
				rotEuler.y += angle;
				rot.eulerAngles = rotEuler;
				child.localRotation = rot;
				
				child.position = new Vector3( pos.x + child.localPosition.x, child.localPosition.y, pos.z );
			}
		}//if


		if( transform.parent.FindChild("SeaSide") != null )
		{	
			Transform seaSideGO = transform.parent.FindChild("SeaSide");
			Transform tileIslandsParent = seaSideGO.FindChild("TileIslands");
			
			if( tileIslandsParent != null )
			{	
				int islandsCount = tileIslandsParent.childCount;
				CombineInstance[] combineInstances = new CombineInstance[islandsCount];
				
				for( int i = 0; i < islandsCount; i++ )
				{
					// Tiles must be named Tile1 to TileN with no gaps, N being the child count, or
					// FindChild returns null and this line throws.
					GameObject tile = tileIslandsParent.FindChild("Tile" + (i + 1)).gameObject;
					MeshFilter mf = tile.GetComponent<MeshFilter>();
					combineInstances[i].mesh = mf.sharedMesh;
					// World matrices put the merged mesh in world space, which is why the parent
					// is reset to the origin further down.
					combineInstances[i].transform = mf.transform.localToWorldMatrix;
				}
				
				Mesh newMesh = new Mesh();
				
				newMesh.CombineMeshes(combineInstances, true);
				newMesh.RecalculateBounds();
				newMesh.RecalculateNormals();
				newMesh.Optimize();
				
				Vector3[] newMeshVertices = newMesh.vertices;
				m_initVertices = newMesh.vertices;
				// Vertices are handled in groups of nine: with 100 vertices the loop covers 99,
				// and the last keeps its merged position.
				VerticesPerStep = newMeshVertices.Length / 9;
				
				planeDistance = Mathf.Abs(workVertices[0].z - workVertices[workVertices.Length - 1].z);
				newStepValue = planeDistance / distance; 
				deltaStepTime = m_bezierMgr.SecondsForFullLoop / VerticesPerStep;
				
				float maxStepFactor = m_bezierMgr.MaxDistance / distance; 
				for (int i = 0; i < VerticesPerStep * 9; i++) 
				{
					// There is no local-space conversion here because the merged mesh is already
					// in world space, and tile x is not widened.
					Vector3 pos = m_bezierMgr.GetPositionAtDistance(m_initVertices[i].z + distance/2.0f, 0);
					newMeshVertices[i].x = pos.x + m_initVertices[i].x;
					
					// Vertices within one unit of either end are pushed half a unit past that end
					// point's world z instead of following the curve.
					if( m_initVertices[i].z >= distance/2.0f - 1.0f )
					{
						newMeshVertices[i].z = toTransform.position.z + 0.5f;
					} else
					if( m_initVertices[i].z <= -distance/2.0f + 1.0f )
					{
						newMeshVertices[i].z = fromTransform.position.z - 0.5f;
					}
					else
						newMeshVertices[i].z = pos.z;
		        }
				
				// Any two vertices within 1 unit are moved to their midpoint. Pairs are checked in
				// place, so later pairs see earlier moves.
				for (int i = 0; i < newMeshVertices.Length; i++) 
				{
					for (int j = i; j < newMeshVertices.Length; j++) 
					{
						if( Vector3.Distance(newMeshVertices[i], newMeshVertices[j]) <= 1.0f )
						{
							Vector3 middlePoint = (newMeshVertices[i] + newMeshVertices[j]) / 2.0f;
							newMeshVertices[i] = middlePoint;
							newMeshVertices[j] = middlePoint;
						}
					}
				}
				
				newMesh.vertices = newMeshVertices;
				newMesh.RecalculateBounds();
				newMesh.RecalculateNormals();
				newMesh.Optimize();
			
				tileIslandsParent.gameObject.AddComponent<MeshFilter>();
				meshFilter = tileIslandsParent.gameObject.GetComponent<MeshFilter>();
				meshFilter.mesh = newMesh;			
				
				tileIslandsParent.gameObject.AddComponent<MeshRenderer>();				
				tileIslandsParent.gameObject.GetComponent<Renderer>().material = tileIslandsParent.GetChild(0).GetComponent<Renderer>().material;
				
				// Destroy takes effect at the end of the frame, so the child indices stay valid
				// while this loop runs.
				for (int i = 0; i < tileIslandsParent.childCount; i++)
				{
					Destroy(tileIslandsParent.GetChild(i).gameObject);
				}
			
				tileIslandsParent.position = Vector3.zero;
				tileIslandsParent.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				tileIslandsParent.localRotation = Quaternion.identity;
			}
			
			Transform junglePlanesParent = transform.parent.FindChild("SeaSide").FindChild("JunglePlanes");
			Transform floorPlane = junglePlanesParent.FindChild("IslandPlaneBottom"); 
			
			meshFilter = floorPlane.GetComponent<MeshFilter>();
			m_roadMesh = meshFilter.mesh;
			workVertices = m_roadMesh.vertices;
			m_initVertices = m_roadMesh.vertices;
			VerticesPerStep = workVertices.Length / 2;
			
			planeDistance = Mathf.Abs(workVertices[0].z - workVertices[workVertices.Length - 1].z);
			newStepValue = planeDistance / distance; 
			deltaStepTime = m_bezierMgr.SecondsForFullLoop / VerticesPerStep;
			
			// The bottom plane is bent like the road, but without the local-space conversion or
			// the widening.
			for (int i = 0; i < VerticesPerStep * 2; i++) 
			{
				Vector3 pos = m_bezierMgr.GetPositionAtDistance(m_initVertices[i].z + distance/2.0f, 0);
				workVertices[i].x = pos.x + m_initVertices[i].x;
				workVertices[i].z = pos.z;
	        }
			
			workVertices[workVertices.Length - 2].z = fromTransform.localPosition.z;
			workVertices[workVertices.Length - 1].z = fromTransform.localPosition.z;
			workVertices[0].z = toTransform.localPosition.z;
			workVertices[1].z = toTransform.localPosition.z;
			
			m_roadMesh.vertices = workVertices;
			m_roadMesh.RecalculateBounds();
			m_roadMesh.RecalculateNormals();
			m_roadMesh.Optimize();
			
			for( int i = 0; i < junglePlanesParent.childCount; i++ )
			{
				Transform child = junglePlanesParent.GetChild(i);
				
				if( child.name == "IslandPlaneBottom" )
					continue;
			
				meshFilter = child.GetComponent<MeshFilter>();
				m_roadMesh = meshFilter.mesh;
				workVertices = m_roadMesh.vertices;
				m_initVertices = m_roadMesh.vertices;
				VerticesPerStep = workVertices.Length / 2;
				
				planeDistance = Mathf.Abs(workVertices[0].z - workVertices[workVertices.Length - 1].z);
				newStepValue = planeDistance / distance; 
				deltaStepTime = m_bezierMgr.SecondsForFullLoop / VerticesPerStep;
				
				for (int wvInd = 0; wvInd < VerticesPerStep * 2; wvInd++) 
				{
					Vector3 pos = m_bezierMgr.GetPositionAtDistance(m_initVertices[wvInd].z + distance/2.0f, 0);
					// The other jungle planes take the negated curve x in their y instead of x,
					// with the same end pinning.
					workVertices[wvInd].y = -pos.x;
					workVertices[wvInd].z = pos.z;
		        }
				
				workVertices[workVertices.Length - 2].z = fromTransform.localPosition.z;
				workVertices[workVertices.Length - 1].z = fromTransform.localPosition.z;
				workVertices[0].z = toTransform.localPosition.z;
				workVertices[1].z = toTransform.localPosition.z;
				
				m_roadMesh.vertices = workVertices;
				m_roadMesh.RecalculateBounds();
				m_roadMesh.RecalculateNormals();
				m_roadMesh.Optimize();
			}
		}//if
		
		m_isDirty = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	/// <summary>
	/// Returns the yaw in degrees of the chord between the curve points at the two times, measured
	/// from +z toward +x: a chord of (1, 0, 1) gives 45 and (0, 0, -1) gives 180.
	/// </summary>
	float CalcAngleForTime( BezierCurveManager bezierMgr, float time, float nextTime )
	{
		Vector3 p1 = bezierMgr.GetPositionAtTime( time );
		Vector3 p2 = bezierMgr.GetPositionAtTime( nextTime );
		Vector3 orientation = p2 - p1;
		return Mathf.Atan2(orientation.x, orientation.z) * Mathf.Rad2Deg; 
	}
}
