/*
 * Merges the meshes of several MeshFilters into one skinned mesh on this GameObject. Regist sums
 * the vertex, normal, index and uv counts, then copies each source's data end to end, shifting
 * triangle indices by the vertices already copied. It binds all of a source's vertices to one
 * bone, which is that source's transform. A SkinnedMeshRenderer added here draws the result, so
 * each part still follows its source transform.
 */
using UnityEngine;

public class MeshMerger : MonoBehaviour
{
	#region variable

	public MeshFilter[] meshFilters;
	public Material material;
	
	#endregion variable
	#region event

	public void Regist(Component[] comps)
	{
		// The passed components are used only when meshFilters is empty; otherwise the inspector
		// array is kept and comps is ignored. Each comp must be a MeshFilter, or the cast throws.
		if(meshFilters.Length == 0)
		{
			meshFilters = new MeshFilter[comps.Length];
			
			int currentIndex = 0;
			foreach(Component comp in comps)
			{
				meshFilters[currentIndex++] = (MeshFilter)comp;
			}
		}
		
		
		
		int vertexLength = 0;
		int normalLength = 0;
		int triangleLength = 0;
		int uvLength = 0;
		
		foreach(MeshFilter meshFilter in meshFilters)
		{
			vertexLength += meshFilter.mesh.vertices.Length;
			normalLength += meshFilter.mesh.normals.Length;
			triangleLength += meshFilter.mesh.triangles.Length;
			uvLength += meshFilter.mesh.uv.Length;

			// Takes the renderer material of the first source met while material is still unset.
			if(material == null)
			{
				material = meshFilter.gameObject.GetComponent<Renderer>().material;
			}
		}
		
		Vector3[] verticeList = new Vector3[vertexLength];
		Vector3[] normalList = new Vector3[normalLength];
		Transform[] bones = new Transform[meshFilters.Length];
		Matrix4x4[] bindposes = new Matrix4x4[meshFilters.Length];
		BoneWeight[] weights = new BoneWeight[vertexLength];
		int[] indexList = new int[triangleLength];
		Vector2[] uv = new Vector2[uvLength];
		
		int vertexOffset = 0;
		int normalOffset = 0;
		int triangleOffset = 0;
		int uvOffset = 0;
		
		int i=0;
		foreach(MeshFilter meshFilter in meshFilters)
		{
			foreach(int index in meshFilter.mesh.triangles)
			{
				// Example: if the first mesh had 4 vertices, index 2 in the second mesh becomes 6.
				indexList[triangleOffset++] = index + vertexOffset;
			}
			
			bones[i] = meshFilter.transform;
			// With identity bind poses, each vertex is read in its bone's local space, which
			// matches the source mesh's own local coordinates.
			bindposes[i] = Matrix4x4.identity;
			
			foreach(Vector3 vertex in meshFilter.mesh.vertices)
			{
				
				// Full weight on bone i, so each vertex moves only with its own source transform.
				weights[vertexOffset].weight0    = 1.0f;
				weights[vertexOffset].boneIndex0 = i;
				verticeList[vertexOffset++] = vertex;
			}
			
			foreach(Vector3 normal in meshFilter.mesh.normals)
			{
				normalList[normalOffset++] = normal;
			}
			
			foreach(Vector2 u in meshFilter.mesh.uv)
			{
				uv[uvOffset++] = u;
			}
			
			i++;
		}
		
		Mesh mesh = new Mesh();
		
		mesh.name     = gameObject.name;
		mesh.vertices = verticeList;
		mesh.normals  = normalList;
		mesh.boneWeights = weights;
		mesh.uv = uv;
		mesh.triangles = indexList;
		mesh.bindposes = bindposes;
		SkinnedMeshRenderer skinnedMeshRenderer = gameObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		skinnedMeshRenderer.sharedMesh = mesh;
		skinnedMeshRenderer.bones = bones;
		GetComponent<Renderer> ().material = material;
	}
	#endregion event
}
