/*
 * When enabled, copies its serialized animation number into the Animator's "animation" integer
 * parameter, fetching the Animator only on the first enable.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class PlayerMenuAnimations : MonoBehaviour
{
	[SerializeField]
	private int animation=0;   
    private Animator anim;
	
    void OnEnable () {		
		if(anim == null){
            anim = GetComponent<Animator>();		             
        }
		anim.SetInteger("animation",animation);
	}
}
