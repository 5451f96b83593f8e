/*
 * Static helpers for Unity objects that share no state. They cover one material on a whole
 * hierarchy, nearest raycast hits, bounding sizes from renderers or mesh vertices, rectangle and
 * box-collider overlap tests, UVs rebuilt from vertex positions, shader reassignment, ray-plane
 * intersection and an MD5 hex digest. Only CheckBoxIntersection uses other helpers here, Project
 * and IsProjectionOverlap.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class Utils {
  // Material
  public static void AssignMaterial (Material mat, GameObject obj) {
    Renderer objRenderer = obj.GetComponent<Renderer> ();
    if (objRenderer != null) {
      // Every slot of the renderer's materials array is set to mat and the array is assigned back,
      // because editing the returned array alone does not reach the renderer. An object without a
      // renderer is skipped, but its children are still visited below.
      Material[] newMaterials = objRenderer.materials;
      for (int i = 0; i < newMaterials.Length; i++)
        newMaterials [i] = mat;
      objRenderer.materials = newMaterials;
    }

    for (int i = 0; i < obj.transform.childCount; i++)
      AssignMaterial (mat, obj.transform.GetChild (i).gameObject);
  }

  public static Vector3 GetClosestHitPoint (ref RaycastHit[] hits) {
    // The scan keeps the smallest distance, and strict less-than lets the first of equal hits win.
    // An empty array, or hits all at 1e8 or farther, returns Vector3.zero.
    float fMinMag = (float) 1e8;
    Vector3 hitPoint = Vector3.zero;
    for (int i = 0; i < hits.Length; ++i) {
      if (hits [i].distance < fMinMag) {
        fMinMag = hits [i].distance;
        hitPoint = hits [i].point;
      }
    }
    return hitPoint;
  }

  public static RaycastHit GetClosestRaycastHit (ref RaycastHit[] hits) {
    float dMinMag = (float) 1e8;
    // Same scan, but it returns the whole hit; when nothing qualifies, a default RaycastHit comes
    // back.
    RaycastHit closestHit = new RaycastHit ();
    for (int i = 0; i < hits.Length; ++i) {
      if (hits [i].distance < dMinMag) {
        dMinMag = hits [i].distance;
        closestHit = hits [i];
      }
    }
    return closestHit;
  }

  public static RaycastHit GetSecondClosestRaycastHit (ref RaycastHit[] hits) {
    float dMinMag = (float) 1e8;
    RaycastHit closestHit = new RaycastHit ();
    // The first pass finds the nearest index, and the second repeats the scan without it.
    // Distances 3, 1, 2 give the hit at 2, and 1, 1 gives index 1; fewer than two hits give a
    // default RaycastHit.
    int closestHitIndex = -1;
    for (int i = 0; i < hits.Length; ++i) {
      if (hits [i].distance < dMinMag) {
        dMinMag = hits [i].distance;
        closestHitIndex = i;
      }
    }
    dMinMag = (float) 1e8;
    for (int i = 0; i < hits.Length; ++i) {
      if (hits [i].distance < dMinMag && i != closestHitIndex) {
        dMinMag = hits [i].distance;
        closestHit = hits [i];
      }
    }

    return closestHit;
  }

  // Calculate Bounding Box
  public static float CalculateBoundsBaseMagnitude (GameObject gO) {
    // Takes the first renderer on gO or its children and returns the diagonal of its world bounds
    // in x and z, so a 3 by 4 footprint gives 5. Without a renderer it warns and returns 0.
    Renderer renderer = gO.GetComponentInChildren<Renderer> ();
    if (renderer != null)
      return new Vector2 (renderer.bounds.size.x, renderer.bounds.size.z).magnitude;
    else {
      Debug.LogWarning ("GameObject " + gO.name + " doesn't have renderer!");
      return 0;
    }
  }
  public static float GetBoundsSize (GameObject gO, Vector3 whichSize) {
    Renderer renderer = gO.GetComponentInChildren<Renderer> ();
    if (renderer != null) {
      // whichSize must equal right, up or forward exactly; any other vector, such as left or a
      // scaled axis, warns and returns 0.
      if (whichSize == Vector3.right)
        return renderer.bounds.size.x;
      else if (whichSize == Vector3.up)
        return renderer.bounds.size.y;
      else if (whichSize == Vector3.forward)
        return renderer.bounds.size.z;
      else {
        Debug.LogWarning ("Unknown bounds size!");
        return 0;
      }
    } else {
      Debug.LogWarning ("GameObject " + gO.name + " doesn't have renderer!");
      return 0;
    }
  }
  public static void CalculateBoundsSize (MeshFilter mf, string sShaderToIgnore, out Vector3 vBounds, out Vector3 vCenter) {
    Vector3 vPoint;
    Vector3 vMaxCoord = -Vector3.one;
    Vector3 vMinCoord = Vector3.one;
    // The box covers vertices used by triangles of submeshes whose material shader name lacks
    // sShaderToIgnore, in the mesh's local coordinates.
    int numSubmeshes = mf.mesh.subMeshCount;

    for (int currSubmesh = 0; currSubmesh < numSubmeshes; currSubmesh++) {
      if (mf.GetComponent<Renderer> () == null)
        continue;
      if (mf.GetComponent<Renderer> ().materials [currSubmesh].shader.name.Contains (sShaderToIgnore))
        continue;
      // Triangle indices decide which vertices count, so a vertex used only by a skipped submesh
      // leaves the box unchanged.
      var triangles = mf.mesh.GetTriangles (currSubmesh);
      int numTriangles = triangles.Length;
      var vertices = mf.mesh.vertices;

      for (int i = 0; i < numTriangles; i++) {
        vPoint = vertices [triangles [i]];
        if (vPoint.x > vMaxCoord.x)
          vMaxCoord.x = vPoint.x;
        if (vPoint.y > vMaxCoord.y)
          vMaxCoord.y = vPoint.y;
        if (vPoint.z > vMaxCoord.z)
          vMaxCoord.z = vPoint.z;

        if (vPoint.x < vMinCoord.x)
          vMinCoord.x = vPoint.x;
        if (vPoint.y < vMinCoord.y)
          vMinCoord.y = vPoint.y;
        if (vPoint.z < vMinCoord.z)
          vMinCoord.z = vPoint.z;
      }
    }

    // Size is max minus min, and the centre is their midpoint: x from -2 to 3 gives size 5 and
    // centre 0.5.
    vBounds = vMaxCoord - vMinCoord;
    vCenter = 0.5f * (vMaxCoord + vMinCoord);
  }
  public static void CalculateBoundsSize (GameObject go, string sShaderToIgnore, out Vector3 vBounds, out Vector3 vCenter) {
    Vector3 vPoint;
    Vector3 vMaxCoord = -Vector3.one;
    Vector3 vMinCoord = Vector3.one;
    MeshFilter[] mfs = go.GetComponentsInChildren<MeshFilter> ();

    foreach (MeshFilter mf in mfs) {
      if (mf.GetComponent<Renderer> () == null)
        continue;
      // Bounds are recalculated to match the current vertices, then merged in each mesh's own
      // local space with no transform, before submesh vertices are merged as in the MeshFilter
      // overload.
      mf.mesh.RecalculateBounds ();
      Vector3 vPointMin = mf.mesh.bounds.min;
      Vector3 vPointMax = mf.mesh.bounds.max;
      if (vPointMax.x > vMaxCoord.x)
        vMaxCoord.x = vPointMax.x;
      if (vPointMax.y > vMaxCoord.y)
        vMaxCoord.y = vPointMax.y;
      if (vPointMax.z > vMaxCoord.z)
        vMaxCoord.z = vPointMax.z;

      if (vPointMin.x < vMinCoord.x)
        vMinCoord.x = vPointMin.x;
      if (vPointMin.y < vMinCoord.y)
        vMinCoord.y = vPointMin.y;
      if (vPointMin.z < vMinCoord.z)
        vMinCoord.z = vPointMin.z;

      int numSubmeshes = mf.mesh.subMeshCount;

      for (int currSubmesh = 0; currSubmesh < numSubmeshes; currSubmesh++) {
        if (mf.GetComponent<Renderer> ().materials [currSubmesh].shader.name.Contains (sShaderToIgnore))
          continue;
        var triangles = mf.mesh.GetTriangles (currSubmesh);
        int numTriangles = triangles.Length;
        var vertices = mf.mesh.vertices;

        for (int i = 0; i < numTriangles; i++) {
          vPoint = vertices [triangles [i]];
          if (vPoint.x > vMaxCoord.x)
            vMaxCoord.x = vPoint.x;
          if (vPoint.y > vMaxCoord.y)
            vMaxCoord.y = vPoint.y;
          if (vPoint.z > vMaxCoord.z)
            vMaxCoord.z = vPoint.z;

          if (vPoint.x < vMinCoord.x)
            vMinCoord.x = vPoint.x;
          if (vPoint.y < vMinCoord.y)
            vMinCoord.y = vPoint.y;
          if (vPoint.z < vMinCoord.z)
            vMinCoord.z = vPoint.z;
        }
      }
    }

    vBounds = vMaxCoord - vMinCoord;
    vCenter = 0.5f * (vMaxCoord + vMinCoord);
  }
  /// <summary>
  /// Same merge as the overload above, returning only the size.
  /// </summary>
  public static void CalculateBoundsSize (GameObject go, string sShaderToIgnore, out Vector3 vBounds) {
    Vector3 vPoint;
    Vector3 vMaxCoord = -Vector3.one;
    Vector3 vMinCoord = Vector3.one;
    MeshFilter[] mfs = go.GetComponentsInChildren<MeshFilter> ();

    foreach (MeshFilter mf in mfs) {
      if (mf.GetComponent<Renderer> () == null)
        continue;
      mf.mesh.RecalculateBounds ();
      Vector3 vPointMin = mf.mesh.bounds.min;
      Vector3 vPointMax = mf.mesh.bounds.max;
      if (vPointMax.x > vMaxCoord.x)
        vMaxCoord.x = vPointMax.x;
      if (vPointMax.y > vMaxCoord.y)
        vMaxCoord.y = vPointMax.y;
      if (vPointMax.z > vMaxCoord.z)
        vMaxCoord.z = vPointMax.z;

      if (vPointMin.x < vMinCoord.x)
        vMinCoord.x = vPointMin.x;
      if (vPointMin.y < vMinCoord.y)
        vMinCoord.y = vPointMin.y;
      if (vPointMin.z < vMinCoord.z)
        vMinCoord.z = vPointMin.z;

      int numSubmeshes = mf.mesh.subMeshCount;

      for (int currSubmesh = 0; currSubmesh < numSubmeshes; currSubmesh++) {
        if (mf.GetComponent<Renderer> ().materials [currSubmesh].shader.name.Contains (sShaderToIgnore))
          continue;
        var triangles = mf.mesh.GetTriangles (currSubmesh);
        int numTriangles = triangles.Length;
        var vertices = mf.mesh.vertices;

        for (int i = 0; i < numTriangles; i++) {
          vPoint = vertices [triangles [i]];
          if (vPoint.x > vMaxCoord.x)
            vMaxCoord.x = vPoint.x;
          if (vPoint.y > vMaxCoord.y)
            vMaxCoord.y = vPoint.y;
          if (vPoint.z > vMaxCoord.z)
            vMaxCoord.z = vPoint.z;

          if (vPoint.x < vMinCoord.x)
            vMinCoord.x = vPoint.x;
          if (vPoint.y < vMinCoord.y)
            vMinCoord.y = vPoint.y;
          if (vPoint.z < vMinCoord.z)
            vMinCoord.z = vPoint.z;
        }
      }
    }

    vBounds = vMaxCoord - vMinCoord;
  }

  // Intersection
  public static bool CheckRectIntersection (float fX1, float fY1, float fW1, float fH1, float fX2, float fY2, float fW2, float fH2) {
    // Each rectangle is a corner plus a width and a height, and two rectangles are apart only if
    // one lies wholly past the other. Touching counts: x 0 width 2 against x 2 tests 2 < 2, which
    // is false, so they intersect.
    if (fX1 > fX2 + fW2)
      return false;
    if (fX1 + fW1 < fX2)
      return false;
    if (fY1 > fY2 + fH2)
      return false;
    if (fY1 + fH1 < fY2)
      return false;
    return true;
  }
  public static bool CheckBoxIntersection (BoxCollider bc1, BoxCollider bc2) {
    // A box's world centre is its local centre scaled by localScale, rotated, then added to its
    // position.
    Vector3 tempCenter = bc1.center;
    tempCenter.x *= bc1.transform.localScale.x;
    tempCenter.y *= bc1.transform.localScale.y;
    tempCenter.z *= bc1.transform.localScale.z;
    Vector3 pos1 = bc1.transform.position + (bc1.transform.rotation * tempCenter);

    tempCenter = bc2.center;
    tempCenter.x *= bc2.transform.localScale.x;
    tempCenter.y *= bc2.transform.localScale.y;
    tempCenter.z *= bc2.transform.localScale.z;
    Vector3 pos2 = bc2.transform.position + (bc2.transform.rotation * tempCenter);

    //check y
    if (pos1.y - (bc1.size.y * 0.5f * bc1.transform.localScale.y) > pos2.y + (bc2.size.y * 0.5f * bc2.transform.localScale.y))
      return false;
    // With the check above, this compares the world y intervals, centre plus or minus half the
    // scaled height, without regard to rotation.
    if (pos1.y + (bc1.size.y * 0.5f * bc1.transform.localScale.y) < pos2.y - (bc2.size.y * 0.5f * bc2.transform.localScale.y))
      return false;

    //check xz
    Vector3 [] axis = new Vector3 [4];
    // Separating-axis test in the horizontal plane: the boxes are apart if, on any forward or
    // right direction of bc1 and then bc2, their projected intervals do not overlap.
    axis [0] = bc1.transform.forward;
    axis [1] = -axis [0];
    axis [2] = bc1.transform.right;
    axis [3] = -axis [2];

    Vector2 vProj1, vProj2;
    for (int i = 0; i < 4; ++i) {
      vProj1 = Utils.Project (bc1, axis [i]);
      vProj2 = Utils.Project (bc2, axis [i]);
      if (!Utils.IsProjectionOverlap (vProj1, vProj2)) {
        return false;
      }
    }
    axis [0] = bc2.transform.forward;
    axis [1] = -axis [0];
    axis [2] = bc2.transform.right;
    axis [3] = -axis [2];
    for (int i = 0; i < 4; ++i) {
      vProj1 = Utils.Project (bc1, axis [i]);
      vProj2 = Utils.Project (bc2, axis [i]);
      if (!Utils.IsProjectionOverlap (vProj1, vProj2)) {
        return false;
      }
    }
    return true;
  }
  public static Vector2 Project (BoxCollider bc, Vector3 vAxis) {
    // Projects the four corners of the box's horizontal rectangle onto vAxis and returns the
    // interval, with the minimum in x and the maximum in y; height is ignored. Each corner is
    // position plus forward times (centre z ± half depth) plus right times (centre x ± half
    // width).
    Vector2 vProj = new Vector2 (0f, 0f);

    Vector3 vHalfSize = bc.size;
    vHalfSize *= 0.5f;
    vHalfSize.x *= bc.transform.localScale.x;
    vHalfSize.z *= bc.transform.localScale.z;

    Vector3 vTemp = bc.center;
    vTemp.x *= bc.transform.localScale.x;
    vTemp.z *= bc.transform.localScale.z;

    float fCurrVal = Vector3.Dot (bc.transform.position + (bc.transform.forward * (vTemp.z + vHalfSize.z)) + (bc.transform.right * (vTemp.x + vHalfSize.x)), vAxis);
    // The first corner seeds both ends of the interval. For a unit box at the origin with vAxis as
    // its forward, the corners give 0.5, -0.5, -0.5 and 0.5, so the result is (-0.5, 0.5).
    vProj.x = vProj.y = fCurrVal;
    fCurrVal = Vector3.Dot (bc.transform.position + (bc.transform.forward * (vTemp.z - vHalfSize.z)) + (bc.transform.right * (vTemp.x + vHalfSize.x)), vAxis);
    if (fCurrVal > vProj.y)
      vProj.y = fCurrVal;
    else if (fCurrVal < vProj.x)
      vProj.x = fCurrVal;
    fCurrVal = Vector3.Dot (bc.transform.position + (bc.transform.forward * (vTemp.z - vHalfSize.z)) + (bc.transform.right * (vTemp.x - vHalfSize.x)), vAxis);
    if (fCurrVal > vProj.y)
      vProj.y = fCurrVal;
    else if (fCurrVal < vProj.x)
      vProj.x = fCurrVal;
    fCurrVal = Vector3.Dot (bc.transform.position + (bc.transform.forward * (vTemp.z + vHalfSize.z)) + (bc.transform.right * (vTemp.x - vHalfSize.x)), vAxis);
    if (fCurrVal > vProj.y)
      vProj.y = fCurrVal;
    else if (fCurrVal < vProj.x)
      vProj.x = fCurrVal;

    return vProj;
  }
  public static bool IsProjectionOverlap (Vector2 vProj1, Vector2 vProj2) {
    // Intervals are (min, max), and touching ends count as overlap: (0, 1) and (1, 2) overlap.
    if (vProj1.x > vProj2.y)
      return false;
    if (vProj1.y < vProj2.x)
      return false;
    return true;
  }

  // UV
  public static void NormalizeUVs (GameObject go) {
    // Each vertex is rotated by the filter's world rotation but not moved or scaled, then gets u =
    // x + z and v = y. An unrotated (1, 2, 3) gives (4, 2), and the copied uv array is assigned
    // back.
    MeshFilter[] mfs = go.GetComponentsInChildren<MeshFilter> ();
    foreach (MeshFilter mf in mfs) {
      Mesh m = mf.mesh;
      int numVertices = m.vertexCount;
      Vector3[] vertices = m.vertices;
      Vector2[] uvs = m.uv;
      Quaternion rotation = mf.transform.rotation;
      for (int i = 0; i < numVertices; ++i) {
        Vector3 p = rotation * vertices [i];
        uvs [i].x = p.x + p.z;
        uvs [i].y = p.y;
      }
      m.uv = uvs;
    }
  }
  public static void NormalizeUVs_Flat (GameObject go) {
    MeshFilter[] mfs = go.GetComponentsInChildren<MeshFilter> ();
    foreach (MeshFilter mf in mfs) {
      Mesh m = mf.mesh;
      int numVertices = m.vertexCount;
      Vector3[] vertices = m.vertices;
      Vector2[] uvs = m.uv;
      Quaternion rotation = mf.transform.rotation;
      for (int i = 0; i < numVertices; ++i) {
        // Top-down variant: u = x and v = z, so (1, 2, 3) gives (1, 3).
        Vector3 p = rotation * vertices [i];
        uvs [i].x = p.x;
        uvs [i].y = p.z;
      }
      m.uv = uvs;
    }
  }

  // Shaders
  public static void RefreshShaders (GameObject go) {
    Renderer[] renderers = go.GetComponentsInChildren<Renderer> ();
    foreach (Renderer r in renderers) {
      Material[] mats = r.materials;
      foreach (Material m in mats) {
        // Each material gets whatever Shader.Find returns for its current shader's name, and the
        // array is assigned back.
        m.shader = Shader.Find (m.shader.name);
      }
      r.materials = mats;
    }
  }

  // Intersections 
  public static Vector3 GetPointOnPlaneXZ (Ray ray, float fOffset = 0f) {
    // Intersects the ray with the plane y = fOffset, at distance (fOffset - origin.y) /
    // direction.y. Origin (0, 10, 0) pointing straight down gives (0, 0, 0). A parallel ray
    // returns its origin moved onto the plane, and a plane behind the origin still yields a point.
    float fDist = Vector3.Dot (Vector3.up, ray.direction);
    if (fDist != 0f)
      return ray.origin + ray.direction * -(ray.origin.y - fOffset) / fDist;
    else
      return new Vector3 (ray.origin.x, fOffset, ray.origin.z);
  }
  public static Vector3 GetPointOnPlaneXY (Ray ray, float fOffset = 0f) {
    // Same calculation for the plane z = fOffset, using direction.z.
    float fDist = Vector3.Dot (Vector3.forward, ray.direction);
    if (fDist != 0f)
      return ray.origin + ray.direction * -(ray.origin.z - fOffset) / fDist;
    else
      return new Vector3 (ray.origin.x, ray.origin.y, fOffset);
  }

  public static string CalculateMD5Hash (string input) {
    // step 1, calculate MD5 hash from input
    MD5 md5 = System.Security.Cryptography.MD5.Create ();
    // Input is ASCII-encoded, so characters outside ASCII are replaced before hashing, and
    // different strings can share a digest.
    byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes (input);
    byte[] hash = md5.ComputeHash (inputBytes);

    // step 2, convert byte array to hex string
    StringBuilder sb = new StringBuilder ();
    for (int i = 0; i < hash.Length; i++) {
      // Each of the 16 hash bytes becomes two lowercase hex digits, giving 32 characters.
      sb.Append (hash [i].ToString ("X2").ToLower());
    }
    return sb.ToString ();
  }
}
