/*
 * Checks every RandomFurniture-tagged object when the component starts, also in the editor through
 * ExecuteInEditMode. It only logs problems and changes nothing.
 */
using UnityEngine;
[ExecuteInEditMode]
public class SceneCheck : MonoBehaviour {

	// Use this for initialization
	void Start () {
		//检查可以隐身的物体有无父级
		GameObject[] objs = GameObject.FindGameObjectsWithTag ("RandomFurniture");
		for (int i = 0; i < objs.Length; i++) {
			int pos;
			// The text after the last underscore must be an integer; "Chair_3" parses to 3, while
			// "Chair" fails to parse.
			bool bOK = int.TryParse(objs[i].name.Split(new char[]{'_'})[objs[i].name.Split(new char[]{'_'}).Length-1],out pos);
			if(!bOK){
				Debug.LogError("出错了，物体名称命名规则不对"+objs[i].name);
			}
			if(objs[i].transform.parent==null){
				Debug.LogError("当前物体的父级为null，但tag是RandomFurnitureObjs"+objs[i].name);
			}else{
				if(objs[i].transform.parent.name!="RandomFurnitureObjs"&&objs[i].transform.parent.name!="RandomFurniture"){
					Debug.LogError("当前物体不在RandomFurnitureObjs对象下，但tag是RandomFurnitureObjs"+objs[i].name);
				}
				// Extra BoxColliders are reported with plain Debug.Log, not as an error.
				if(objs[i].GetComponents<BoxCollider>().Length>1){
					Debug.Log("当前物体出现多个碰撞"+objs[i].name+"数量:"+objs[i].GetComponents<BoxCollider>().Length);
				}
			}
		}
	}

}
