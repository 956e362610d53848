/*
 * Renders an off-screen clone of a prefab with a temporary camera into a RenderTexture, copies the
 * right half of that image into a new Texture2D, and then destroys the clone, camera and
 * RenderTexture. The clone and camera sit at fixed world positions, and only layer 21 is drawn.
 */
using UnityEngine;

public class GameObjectPreviewTexture : MonoBehaviour
{
    private Material cusMa;

    private static GameObjectPreviewTexture _instance = null;

    public Shader cusShader;

    public static GameObjectPreviewTexture GetInstane
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("GameObjectPreviewTexture").AddComponent<GameObjectPreviewTexture>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Created on first use from cusShader and hidden from the scene and from saving.
    /// </summary>
    private Material material
    {
        get
        {
            if (cusMa == null)
            {
                cusMa = new Material(cusShader);
                cusMa.hideFlags = HideFlags.HideAndDontSave;
               
            }
            return cusMa;
        }
    }

    /// <summary>
    /// When no material exists yet, this replaces cusShader with the built-in Diffuse shader before
    /// creating one; an existing material is returned as is.
    /// </summary>
    public Material GetMaterial()
    {
        if (cusMa == null)
        {
            cusShader = Shader.Find("Diffuse");
            cusMa = new Material(cusShader);
        }
        return cusMa;
    }

    public Texture2D GetAssetPreview(GameObject obj)
    {
        if (obj == null) { return null; }

        GameObject playerObj = Instantiate(obj);

        var tran = playerObj.transform;
        tran.position = new Vector3(8.82f, 633.5f, 0.89f);
        tran.localScale = Vector3.one * 5;
        tran.localEulerAngles = new Vector3(0f, -10f, 0f);

        var childTransforms = playerObj.GetComponentsInChildren<Transform>();
        foreach (var item in childTransforms)
        {
            // Every child goes on layer 21 to match the camera's culling mask, so the camera draws
            // only this clone.
            item.gameObject.layer = 21;
        }
        
        var bounds = GetBounds(playerObj);
        Debug.Log(bounds.size);
        GameObject cameraObj = new GameObject("render camera");
        cameraObj.transform.position = new Vector3(4.556f, 634f, -8.07f);
        cameraObj.transform.localEulerAngles = new Vector3(0, 0, 0);
        var camera = cameraObj.AddComponent<Camera>();
        camera.backgroundColor = new Color(1, 1, 1, 0);
        camera.clearFlags = CameraClearFlags.SolidColor;
        camera.cameraType = CameraType.Preview;
        camera.cullingMask = (1<<21);

        // A new camera's orthographicSize defaults to 5, giving 250 and a 500-pixel-high texture.
        // On a 1920x1080 screen the width is (int)(500*1.78) = 888.
        var cameraOrSize = camera.orthographicSize * 50;
        var aspect = Screen.width *1f/ Screen.height;

        var renderImageHeight = (int)cameraOrSize * 2;
        var renderImageWidth = (int)(renderImageHeight * aspect);


        RenderTexture rendRT = new RenderTexture(renderImageWidth, renderImageHeight, 16, RenderTextureFormat.Default);
        camera.targetTexture = rendRT;

        camera.RenderDontRestore();

        var rtWidth = rendRT.width;
        var rtHeight = rendRT.height ;

        // Holds only the right half: for an 888x500 render it is 444x500, read from x = 444 of the
        // active RenderTexture.
        var halfTex = new Texture2D(rtWidth /2, rtHeight , TextureFormat.ARGB32, false);     
        RenderTexture.active = rendRT;
        halfTex.ReadPixels(new Rect(rtWidth/2f, 0, rtWidth/2f, rtHeight), 0, 0);//指定读取像素的区域
        halfTex.Apply();
        RenderTexture.active = null;

        DestroyImmediate(playerObj);
        DestroyImmediate(cameraObj);
        DestroyImmediate(rendRT);

        return halfTex;
    }

    private Bounds GetBounds(GameObject obj)
    {
        //计算包裹盒范围
        Vector3 min = new Vector3(99999.0f, 99999.0f, 99999.0f);
        Vector3 max = new Vector3(-99999.0f, -99999.0f, -99999.0f);

        // Only the renderer on the child named Model counts. The ±99999 start values mean the
        // result is that renderer's world bounds.
        var meshCom = obj.gameObject.transform.Find("Model").GetComponent<MeshRenderer>();
         
        if (meshCom.bounds.min.x < min.x)
        {
            min.x = meshCom.bounds.min.x;
        }
        if (meshCom.bounds.min.y < min.y)
        {
            min.y = meshCom.bounds.min.y;
        }
        if (meshCom.bounds.min.z < min.z)
        {
            min.z = meshCom.bounds.min.z;
        }
        //最大边界
        if (meshCom.bounds.max.x > max.x)
        {
            max.x = meshCom.bounds.max.x;
        }
        if (meshCom.bounds.max.y > max.y)
        {
            max.y = meshCom.bounds.max.y;
        }
        if (meshCom.bounds.max.z > max.z)
        {
            max.z = meshCom.bounds.max.z;
        }

        var _center = (min + max) / 2;//模型中心点世界坐标
        var _size = new Vector3(max.x - min.x, max.y - min.y, max.z - min.z);//长宽高

        var bounds = new Bounds(_center, _size);

        return bounds;
    }
}
