// Stand-in for TDTK's EffectOverlay: a text shown over a unit (type 0: damage, 1: resource gain).
using UnityEngine;

public class EffectOverlay{
	public delegate void EffectOverlayHandler(EffectOverlay eff);
	public static event EffectOverlayHandler onEffectOverlayE;

	public string msg=string.Empty;
	public Vector3 pos;
	public bool useColor=false;
	public Color color=Color.white;
	private int type;

	public int GetEffType(){ return type; }

	public static void Show(Vector3 pos, string msg, int type){
		if(onEffectOverlayE==null) return;
		EffectOverlay eff=new EffectOverlay();
		eff.pos=pos; eff.msg=msg; eff.type=type;
		onEffectOverlayE(eff);
	}
}
