/*
 * Holds store role and ball lists with their cell prefabs; AddProd takes a product's type, price,
 * sprite and name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AddProduct : MonoBehaviour {

	public enum ProductType{
		Role,Ball
	}
	public Transform roleList;
	public Transform ballList;
	public GameObject roleCell;
	public GameObject ballCell;

	public void AddProd(ProductType pt,int price,Sprite face,string name){
		if(pt==ProductType.Role)
		{
		}else{}
	}
}
