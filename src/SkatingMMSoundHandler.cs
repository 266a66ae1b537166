/*
 * Sound handler for the opponent's skater. Update is left empty so volumes are not driven locally;
 * instead ReceiveMessageStr feeds received grind and roll levels to UpdateCommonFx.
 */
using UnityEngine;

public class SkatingMMSoundHandler : SkatingSoundHandler 
{
	private AudioSource as_grind;
	private AudioSource as_roll;
	
	new void Awake()
	{
		this.as_grind = Utils.FindChildByName(this.gameObject,"Sk_GRIND").GetComponent<AudioSource>();
		this.as_roll = Utils.FindChildByName(this.gameObject,"Sk_ROLL").GetComponent<AudioSource>();
	}
	public override void Update()
	{
	}
	public void UpdateCommonFx(float grindFX, float rollFX)
	{
		if(this.as_grind != null)
		{
			// Volume is received level × soundLevel × global SFX multiplier; for example, 0.5 ×
			// 0.8 × 1 gives 0.4.
			this.as_grind.volume = grindFX * this.soundLevel * SkateboardGameplayDatabase.Instance.GlobalSFXVolumeMultiplicator;
		}	
		
		if(this.as_roll != null)
		{
			this.as_roll.volume = rollFX * this.soundLevel * SkateboardGameplayDatabase.Instance.GlobalSFXVolumeMultiplicator;
		}
	}
}
