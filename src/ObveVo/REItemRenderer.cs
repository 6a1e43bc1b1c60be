/*
 * Turns an item texture into a thick pixel mesh: each pixel with non-zero alpha becomes a unit
 * cube. Only the side faces not hidden by an opaque neighbour are emitted. Every Render method
 * first loads a texture and fills width, height and pointList, then calls RenderBlock per solid
 * pixel. RenderBlock appends quads to the shared vertex lists through RenderBlockSide.
 * GenerateMesh then uploads those lists to the MeshFilter and clears them for the next build. The
 * static and Create helpers spawn separate objects carrying their own renderer, for arrows and for
 * dropped items that spin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ObveVo
{

	public class REItemRenderer : MonoBehaviour {
		/// <summary>
		/// First vertex number of the next quad; reset to 0 by GenerateMesh together with the
		/// lists.
		/// </summary>
		private int index = 0;

		public Texture2D m_Texture;
		public string m_ItemName;
		Color[] colorList;
		float scaleFactor = 1;
		/// <summary>
		/// Solidity per pixel, [x, y]; RenderBlock reads neighbours from it, so it must match width
		/// and height before any block is emitted.
		/// </summary>
		bool[,] pointList;
		int width;
		int height;
		
		/// <summary>
		/// Accumulated geometry, built up across RenderBlock calls and emptied only by
		/// GenerateMesh.
		/// </summary>
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<Color> colors = new List<Color>();
		List<int> indices = new List<int>();

		/// <summary>
		/// Target object whose MeshFilter receives the built mesh; must be set before any Render
		/// call.
		/// </summary>
		public Transform itemObj;

		public void CreateShootingItem(string item)
		{
			CreateShootingItem(item, false);
		}

		public void CreateShootingItemMirror(string item)
		{
			CreateShootingItem(item, true);
		}


		/// <summary>
		/// Picks the arrow texture matching the bow name; any other name falls back to Arrow_0.
		/// </summary>
		public void CreateArrowMirror()
		{
			switch(m_ItemName)
			{
			case "Bow_0":
				CreateShootingItemMirror("Arrow_0");
				break;
			case	"Bow_1":
				CreateShootingItemMirror("Arrow_1");
				break;
			case	"Bow_2":
				CreateShootingItemMirror("Arrow_2");
				break;
			case	"Bow_3":
				CreateShootingItemMirror("Arrow_3");
				break;
			default:
				CreateShootingItemMirror("Arrow_0");
				break;
			}
		}

		/// <summary>
		/// The new child sits at local (15,15,0), rotated 90 degrees about Z. It gets its own
		/// renderer whose itemObj is itself, so the mesh lands on the child rather than on this
		/// object.
		/// </summary>
		public void CreateShootingItem(string item, bool isMirror)
		{		    	
			GameObject obj = new GameObject(item);
			obj.transform.parent = itemObj;
			
			obj.transform.localPosition = new Vector3(15, 15, 0.0f);
			obj.transform.localScale = new Vector3(1, 1, 1);
			obj.transform.localEulerAngles = new Vector3(0, 0, 90);
			
			REItemRenderer renderer = obj.AddComponent<REItemRenderer>();
			renderer.itemObj = obj.transform;
			renderer.RenderShootingItem(item);

			// Set after rendering, because GenerateMesh is what adds the MeshRenderer.
			obj.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			obj.GetComponent<MeshRenderer>().receiveShadows = false;
			
			Arrow arrow = obj.AddComponent<Arrow>();
			arrow.isMirror = isMirror;
		}

		/// <summary>
		/// Creates a free-standing object at a world position and scales it uniformly by 0.0378.
		/// </summary>
		public static void CreateDroppedItem(string item, Vector3 globalPosition)
		{
			GameObject obj = new GameObject(item);
			obj.transform.position = globalPosition;
			obj.transform.localScale = new Vector3(0.0378f, 0.0378f, 0.0378f);
			
			REItemRenderer renderer = obj.AddComponent<REItemRenderer>();
			renderer.itemObj = obj.transform;
			renderer.RenderDroppedItem(item);

			obj.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			obj.GetComponent<MeshRenderer>().receiveShadows = false;
						
			// Started by method name, so renaming AutoRotation breaks this call without a compile
			// error.
			renderer.StartCoroutine("AutoRotation");
		}

		void Start () {
			
		}
		
		void Update () {
			
		}

		/// <summary>
		/// Rebuilds the rotation from yaw alone, so any X or Z tilt is discarded on every call.
		/// </summary>
		public void Rotating(float speed)
		{
			transform.localRotation = Quaternion.Euler(new Vector3(0, transform.localRotation.eulerAngles.y - speed, 0));
		}

		/// <summary>
		/// Turns 1 degree every 0.03 s, roughly 33 degrees per second, until the object is disabled
		/// or destroyed.
		/// </summary>
		IEnumerator AutoRotation()
		{
			while(true)
			{
				Rotating(1);
				yield return new WaitForSeconds(0.03f);
			}
		}
		
		/// <summary>
		/// The network build sets layer 0, so layer 8 must be assigned afterwards.
		/// </summary>
		public void RenderItemForStorePlayer(string item)
		{
			RenderItemForNetworkPlayer(item);
			itemObj.gameObject.layer = 8;
		}

		public void RenderItemForLocalPlayer(string item, bool firstPerson)
		{
			if(!firstPerson)
			{
				RenderItemForNetworkPlayer(item);
				return;
			}
			// An empty item draws the "Null" texture and leaves the item name empty.
			if(item == string.Empty)
			{
				m_Texture = Resources.Load<Texture2D>("Textures/Items/" + "Null");
				m_ItemName = string.Empty;
			}
			else
			{
				m_Texture = Resources.Load<Texture2D>("Textures/Items/" + item);
				m_ItemName = m_Texture.name;
			}
			width = m_Texture.width;
			height = m_Texture.height;
			
			// Column-major: pixel (i, j) lives at j + height*i. GetPixel requires the texture to
			// be readable.
			colorList = new Color[width * height];
			pointList = new bool[width, height];
			for(int i = 0; i < width; i++)
			{
				for(int j = 0; j < height; j++)
				{
					colorList[j + height * i] = m_Texture.GetPixel(i, j);
					
					if(colorList[j + height * i].a != 0)
					{
						pointList[i, j] = true;
					}
					else
					{
						pointList[i, j] = false;
					}
				}
			}
			// First-person copies go on layer 31; the network build uses layer 0.
			itemObj.gameObject.layer = 31;
			Vector3 anchor = new Vector3(0, 0, 0);
			
			// Normalises to a 16-pixel width; a 32-wide texture gives 0.5, so X and Y scale 0.045
			// while depth stays 0.09.
			float ScalingFactor = 16.0f / width;
			
			for(int i = 0; i < width; i++)
			{
				for(int j = 0; j < height; j++)
				{
					if(pointList[i, j])
					{
						// Bounds are {pixel position, zero, one}, giving a unit cube at (i, j).
						// The UV rect covers exactly that pixel's texel.
						RenderBlock(1, anchor, Vector3.zero, new Vector3[] { new Vector3(i, j, 0), Vector3.zero, Vector3.one }, new Rect((float)i / (float)width, (float)j / (float)height, 1.0f / width, 1.0f / height));
					}
				}
			}
			GenerateMesh(itemObj.gameObject);
			itemObj.localScale = new Vector3(0.09f * ScalingFactor, 0.09f * ScalingFactor, 0.09f);
			
		}

		public void RenderItemForNetworkPlayer(string item)
		{
			if(item == string.Empty)
			{
				m_Texture = Resources.Load<Texture2D>("Textures/Items/" + "Null");
				m_ItemName = string.Empty;
			}
			else
			{
				m_Texture = Resources.Load<Texture2D>("Textures/Items/" + item);
				m_ItemName = m_Texture.name;
			}
			width = m_Texture.width;
			height = m_Texture.height;
			
			colorList = new Color[width * height];
			pointList = new bool[width, height];
			for(int i = 0; i < width; i++)
			{
				for(int j = 0; j < height; j++)
				{
					colorList[j + height * i] = m_Texture.GetPixel(i, j);
					
					if(colorList[j + height * i].a != 0)
					{
						pointList[i, j] = true;
					}
					else
					{
						pointList[i, j] = false;
					}
				}
			}
			itemObj.gameObject.layer = 0;
			Vector3 anchor = new Vector3(0, 0, 0);
			
			float ScalingFactor = 16.0f / width;
			
			for(int i = 0; i < width; i++)
			{
				for(int j = 0; j < height; j++)
				{
					if(pointList[i, j])
					{
						RenderBlock(1, anchor, Vector3.zero, new Vector3[] { new Vector3(i, j, 0), Vector3.zero, Vector3.one }, new Rect((float)i / (float)width, (float)j / (float)height, 1.0f / width, 1.0f / height));
					}
				}
			}
			GenerateMesh(itemObj.gameObject);
			itemObj.localScale = new Vector3(0.09f * ScalingFactor, 0.09f * ScalingFactor, 0.09f);

		}

		/// <summary>
		/// The passed size only sizes the empty texture; LoadImage resizes it to the decoded image,
		/// and those dimensions then overwrite the parameters and the fields. No layer is set here.
		/// </summary>
		public void RenderItemForNetworkPlayer(string item, byte[] texData, int width, int height)
		{
			if(item == string.Empty)
			{
				return ;
			}
			{
				m_Texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
				m_Texture.LoadImage(texData);
				m_ItemName = item;
			}

			width = m_Texture.width;
			height = m_Texture.height;
			this.width = width;
			this.height = height;
			
			colorList = new Color[width * height];
			pointList = new bool[width, height];
			for(int i = 0; i < width; i++)
			{
				for(int j = 0; j < height; j++)
				{
					colorList[j + height * i] = m_Texture.GetPixel(i, j);
					
					if(colorList[j + height * i].a != 0)
					{
						pointList[i, j] = true;
					}
					else
					{
						pointList[i, j] = false;
					}
				}
			}
			Vector3 anchor = new Vector3(0, 0, 0);
			
			float ScalingFactor = 16.0f / width;
			
			for(int i = 0; i < width; i++)
			{
				for(int j = 0; j < height; j++)
				{
					if(pointList[i, j])
					{
						RenderBlock(1, anchor, Vector3.zero, new Vector3[] { new Vector3(i, j, 0), Vector3.zero, Vector3.one }, new Rect((float)i / (float)width, (float)j / (float)height, 1.0f / width, 1.0f / height));
					}
				}
			}
			GenerateMesh(itemObj.gameObject);
			itemObj.localScale = new Vector3(0.09f * ScalingFactor, 0.09f * ScalingFactor, 0.09f);
			
			
		}
		
		/// <summary>
		/// Builds at native pixel scale, leaving sizing to the parent transform set in
		/// CreateShootingItem.
		/// </summary>
		public void RenderShootingItem(string item)
		{
			if(item == string.Empty)
			{
				return ;
			}

			m_Texture = Resources.Load<Texture2D>("Textures/Items/" + item);
			m_ItemName = m_Texture.name;
			width = m_Texture.width;
			height = m_Texture.height;
			
			colorList = new Color[width * height];
			pointList = new bool[width, height];
			for(int i = 0; i < width; i++)
			{
				for(int j = 0; j < height; j++)
				{
					colorList[j + height * i] = m_Texture.GetPixel(i, j);
					
					if(colorList[j + height * i].a != 0)
					{
						pointList[i, j] = true;
					}
					else
					{
						pointList[i, j] = false;
					}
				}
			}
			Vector3 anchor = new Vector3(0, 0, 0);

			float ScalingFactor = 1;
			
			for(int i = 0; i < width; i++)
			{
				for(int j = 0; j < height; j++)
				{
					if(pointList[i, j])
					{
						RenderBlock(1, anchor, Vector3.zero, new Vector3[] { new Vector3(i, j, 0), Vector3.zero, Vector3.one }, new Rect((float)i / (float)width, (float)j / (float)height, 1.0f / width, 1.0f / height));
					}
				}
			}
			GenerateMesh(itemObj.gameObject);
			
		}
		
		/// <summary>
		/// Same build as RenderShootingItem; the size comes from the 0.0378 scale in
		/// CreateDroppedItem.
		/// </summary>
		public void RenderDroppedItem(string item)
		{
			if(item == string.Empty)
			{
				return ;
			}
			
			m_Texture = Resources.Load<Texture2D>("Textures/Items/" + item);
			m_ItemName = m_Texture.name;
			width = m_Texture.width;
			height = m_Texture.height;
			
			colorList = new Color[width * height];
			pointList = new bool[width, height];
			for(int i = 0; i < width; i++)
			{
				for(int j = 0; j < height; j++)
				{
					colorList[j + height * i] = m_Texture.GetPixel(i, j);
					
					if(colorList[j + height * i].a != 0)
					{
						pointList[i, j] = true;
					}
					else
					{
						pointList[i, j] = false;
					}
				}
			}
			Vector3 anchor = new Vector3(0, 0, 0);
			
			float ScalingFactor = 1;
			
			for(int i = 0; i < width; i++)
			{
				for(int j = 0; j < height; j++)
				{
					if(pointList[i, j])
					{
						RenderBlock(1, anchor, Vector3.zero, new Vector3[] { new Vector3(i, j, 0), Vector3.zero, Vector3.one }, new Rect((float)i / (float)width, (float)j / (float)height, 1.0f / width, 1.0f / height));
					}
				}
			}
			GenerateMesh(itemObj.gameObject);
			
		}

		/// <summary>
		/// The eight corners span offset to offset+1, because bounds[1] is zero and bounds[2] is
		/// one.
		/// </summary>
		void RenderBlock(float scale, Vector3 anchor, Vector3 angle, Vector3[] bounds, Rect uvRect)
		{
			Vector3 offset = bounds[0];
			Vector3 size = bounds[1];
			Vector3 corner = bounds[2];
			
			Vector3[] points8 = new Vector3[8] {
				new Vector3(size.x ,size.y ,size.z ) + offset - anchor, 
				new Vector3(size.x ,corner.y ,size.z ) + offset - anchor,
				new Vector3(size.x ,size.y ,corner.z ) + offset - anchor,
				new Vector3(corner.x ,size.y ,size.z ) + offset - anchor,
				new Vector3(corner.x ,corner.y ,size.z ) + offset - anchor,
				new Vector3(corner.x ,size.y ,corner.z ) + offset - anchor,
				new Vector3(size.x ,corner.y ,corner.z ) + offset - anchor,
				new Vector3(corner.x ,corner.y ,corner.z ) + offset - anchor
			};
			
			int i = (int)(offset.x);
			int j = (int)(offset.y);

			// The bounds test runs first, so pointList is never read outside the grid; an edge
			// pixel always gets its outer face.
			if(j >= height - 1 || !pointList[i, j + 1])
				RenderBlockSide(scale, new Vector3[] { points8[1], points8[6], points8[7], points8[4] }, uvRect);//Up
			if(j <= 0 || !pointList[i, j - 1])
				RenderBlockSide(scale, new Vector3[] { points8[2], points8[0], points8[3], points8[5] }, uvRect);//Low
			if(i <= 0 || !pointList[i - 1, j])
				RenderBlockSide(scale, new Vector3[] { points8[2], points8[6], points8[1], points8[0] }, uvRect);//Left
			// The Z-low face and the last Z-high face are always emitted, because the texture has
			// no neighbours in depth.
			RenderBlockSide(scale, new Vector3[] { points8[0], points8[1], points8[4], points8[3] }, uvRect);//Current
			if(i >= width - 1 || !pointList[i + 1, j])
				RenderBlockSide(scale, new Vector3[] { points8[3], points8[4], points8[7], points8[5] }, uvRect);//Right
			RenderBlockSide(scale, new Vector3[] { points8[5], points8[7], points8[6], points8[2] }, uvRect);

		}
		
		/// <summary>
		/// Adds a quad as two triangles, (0,1,2) and (2,3,0), numbered from index, then moves index
		/// on by 4.
		/// </summary>
		void RenderBlockSide(float scale, Vector3[] pointArray4, Rect uvRect)
		{
			vertices.Add(pointArray4[0]);
			vertices.Add(pointArray4[1]);
			vertices.Add(pointArray4[2]);
			vertices.Add(pointArray4[3]);
			
			indices.Add(index);
			indices.Add(index + 1);
			indices.Add(index + 2);
			indices.Add(index + 2);
			indices.Add(index + 3);
			indices.Add(index);
			
			uvs.Add(new Vector2(uvRect.x, uvRect.y));
			// The far edges are pulled in by 0.001 so sampling stays inside the texel. Pixel 3 of
			// 16 maps U from 0.1875 to 0.249.
			uvs.Add(new Vector2(uvRect.x, uvRect.y + uvRect.height - 0.001f));
			uvs.Add(new Vector2(uvRect.x + uvRect.width - 0.001f, uvRect.y + uvRect.height - 0.001f));
			uvs.Add(new Vector2(uvRect.x + uvRect.width - 0.001f, uvRect.y));
			
			Color color = new Color(1, 1, 1);
			
			colors.Add(color);
			colors.Add(color);
			colors.Add(color);
			colors.Add(color);
			
			index += 4;
		}
		
		/// <summary>
		/// Adds a MeshFilter or MeshRenderer if one is missing. Reading renderer.material gives
		/// this renderer its own material instance, which takes the Diffuse shader and the item
		/// texture.
		/// </summary>
		void GenerateMesh(GameObject obj)
		{
			MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
			MeshRenderer renderer = obj.GetComponent<MeshRenderer>();
			
			if(meshFilter == null)
			{
				meshFilter = obj.AddComponent<MeshFilter>();
			}
			if(renderer == null)
			{
				renderer = obj.AddComponent<MeshRenderer>();
			}
			
			renderer.material.shader = Shader.Find("Diffuse");
			
			renderer.material.mainTexture = m_Texture;
			
			// With no solid pixels the mesh is just emptied, so a previous shape does not linger.
			if(vertices.Count > 0)
			{
				meshFilter.mesh.Clear();
				meshFilter.mesh.vertices = vertices.ToArray();
				meshFilter.mesh.uv = uvs.ToArray();
				meshFilter.mesh.colors = colors.ToArray();
				meshFilter.mesh.triangles = indices.ToArray();
				
				meshFilter.mesh.Optimize();
				meshFilter.mesh.RecalculateNormals();
			}
			else
			{
				meshFilter.mesh.Clear();
			}
			// The lists and index must be reset together; otherwise the next build would reference
			// vertex numbers from this one.
			vertices.Clear();
			uvs.Clear();
			indices.Clear();
			colors.Clear();

			index = 0;

		}
	}
}
