/*
 * While number key 1, 2 or 3 is held, every frame cross-fades each object in monsters to the idle,
 * walk or attack clip respectively.
 */
using UnityEngine;

public class ani_play : MonoBehaviour {
	public GameObject[]      monsters;
	
	void Start () 
	{		
	}
	
	void Update () 
	{				
		if(Input.GetKey("1"))
		{
			for(int i=0; i<monsters.Length; i++)
			{
				monsters[i].animation.CrossFade("idle");
			}
		}
		if(Input.GetKey("2"))
		{
			for(int j=0; j<monsters.Length; j++)
			{
				monsters[j].animation.CrossFade("walk");
			}
		}
		if(Input.GetKey("3"))
		{
			for(int k=0; k<monsters.Length; k++)
			{
				monsters[k].animation.CrossFade("attack");
			}
		}
	}
}
