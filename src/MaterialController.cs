/*
 * Swaps two inspector lists between an original look and a new look. Remote textures get only
 * their current sprite's shader replaced, while base sprites get their whole material replaced.
 * SwitchToOriginal and SwitchToNew apply one side of every pair, and Switch picks one of them by
 * enum.
 */
using UnityEngine;
using System.Collections.Generic;
using LinqTools;

public class MaterialController : MonoBehaviour
{
	/// <summary>
	/// Names the first, second and third entries of the triple: the texture, its original shader
	/// and its replacement shader.
	/// </summary>
	[System.Serializable]
	public class TK2DRemoteTriple : SimpleTriple<TK2DRemoteTexture, Shader, Shader> {
		public TK2DRemoteTexture texture { get { return this.first; } }
		public Shader originalShader { get { return this.second; } }
		public Shader newShader { get { return this.third; } }
	}
	
	[System.Serializable]
	public class BaseSpriteTriple : SimpleTriple<tk2dBaseSprite, Material, Material> {
		public tk2dBaseSprite sprite { get { return this.first; } }
		public Material originalMaterial { get { return this.second; } }
		public Material newMaterial { get { return this.third; } }
	}
	
	[SerializeField]private List<MaterialController.TK2DRemoteTriple> remotes;
	[SerializeField]private List<MaterialController.BaseSpriteTriple> sprites;
	
	public enum SwitchType { Original, New }
	
	[ContextMenu("To Original")]
	public void SwitchToOriginal() {
		for (int i = 0; i < this.remotes.Count; i++) {
			// Renderer.material returns the renderer's own material instance, so the shader change
			// affects this sprite only and not a shared material asset.
			this.remotes[i].texture.myCurrentSprite.renderer.material.shader = this.remotes[i].originalShader;
		}
		
		for (int i = 0; i < this.sprites.Count; i++) {
			this.sprites[i].sprite.renderer.material = this.sprites[i].originalMaterial;
		}
	}
	
	[ContextMenu("To New")]
	public void SwitchToNew() {
		for (int i = 0; i < this.remotes.Count; i++) {
			this.remotes[i].texture.myCurrentSprite.renderer.material.shader = this.remotes[i].newShader;
		}
		
		for (int i = 0; i < this.sprites.Count; i++) {
			this.sprites[i].sprite.renderer.material = this.sprites[i].newMaterial;
		}
	}

	public void Switch(SwitchType type) {
		switch(type) {
		case SwitchType.Original:
			this.SwitchToOriginal();
			break;
		case SwitchType.New:
			this.SwitchToNew();
			break;
		}
	}
}
