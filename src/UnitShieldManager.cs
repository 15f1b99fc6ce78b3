/*
 * Tracks damage-absorbing shields for one unit and shows their combined health on a bar. Shields
 * sit in a list in the order they were added, and incoming damage passes through them oldest
 * first. Each shield takes what it can of the damage types it covers and passes on the rest. The
 * CheckDamage methods predict what would get through without changing any shield, while
 * ApplyDamage lowers shield health and refreshes the bar total. Initialize must run before any
 * other call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LinqTools;

using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;


public class UnitShieldManager : MonoBehaviour {
	private class Shield : IUnitShieldReference {
		public Shield(float life, IEnumerable<DamageType> types, Action<IUnitShieldReference> shieldExpireAction = null) {
			health = life;
			_damageTypes = new HashSet<DamageType>();
			_shieldExpireAction = shieldExpireAction;

			foreach(var type in types) {
				_damageTypes.Add(type);
			}
		}

		public float health { get; private set; }

		/// <summary>
		/// Returns the damage left over after this shield without changing its health: a covered
		/// hit of 50 against 30 health returns 20.
		/// </summary>
		public float CheckDamage(float value, DamageType type) {
			if(value <= 0) return 0;
			
			if(health > 0 && _damageTypes.Contains(type)) {
				return Mathf.Max(0, value - health);
			} else {
				return value;
			}
		}

		public void CheckDamage(float[] values, DamageType[] types) {
			// Works on a local copy of health so several entries can be simulated in order.
			// Example: health 30 and values [20, 25] become [0, 15], since the first hit leaves 10
			// health and the second passes 15 through.
			var current = health;

			for(int i=0; i < values.Length; i++) {
				if(current > 0 && _damageTypes.Contains(types[i])) {
					var check = Mathf.Max(0, values[i] - current);
					current = Mathf.Max(0, current - values[i] - check);
					values[i] = check;
				}
			}
		}

		public float ApplyDamage(float value, DamageType type) {
			if(value <= 0) return 0;

			var check = CheckDamage(value, type);
			// Only the absorbed part is taken from health; the return value is the part that
			// passes through.
			var applied = value - check;
			health = Mathf.Max(0, health - applied);

			// The expire action receives this shield, which is the same object AddShield hands out
			// as the reference.
			if(health == 0 && _shieldExpireAction != null) {
				_shieldExpireAction(this);
			}

			return check;
		}

		private HashSet<DamageType> _damageTypes;
		private Action<IUnitShieldReference> _shieldExpireAction;
	}

	private UnitController _controller;
	private LinkedList<Shield> _shields;
	private SimpleUIBar _shieldBar;
	private float _totalShieldHealth;

	public void Initialize(UnitController controller) {
		_controller = controller;
		_shields = new LinkedList<Shield>();

		GameObject shieldBarInstance = _controller.view.ShieldBar.GetInstance();
		_shieldBar = shieldBarInstance.GetComponent<SimpleUIBar>();
		_shieldBar.gameObject.SetActive(false);

		_totalShieldHealth = 0;
	}

	public IUnitShieldReference AddShield(float life, DamageType type, Action<IUnitShieldReference> shieldExpireAction = null) {
		return AddShield(life, new DamageType[] { type }, shieldExpireAction);
	}

	public IUnitShieldReference AddShield(float life, IEnumerable<DamageType> types, Action<IUnitShieldReference> shieldExpireAction = null) {
		// Shield health is capped at the unit's max HP.
		var shield = new Shield(Mathf.Min(_controller.model.MaxHP, life), types, shieldExpireAction);

		_shields.AddLast(shield);		
		SetTotalShieldHealth(_totalShieldHealth + shield.health);

		return shield;
	}

	public bool RemoveShield(IUnitShieldReference shieldRef) {
		// Matches by reference, so only the object returned by AddShield can remove it.
		var shield = (from s in _shields where s == shieldRef select s).FirstOrDefault();

		if(shield == null) {
			return false;
		} else {
			SetTotalShieldHealth(_totalShieldHealth - shield.health);
			return _shields.Remove(shield);
		}
	}

	public float CheckDamage(float value, DamageType type = DamageType.Normal) {
		foreach(var shield in _shields) {
			// Each shield's leftover becomes the input to the next, and the loop stops once
			// nothing is left.
			value = shield.CheckDamage(value, type);
			if(value <= 0) break;
		}

		return value;
	}

	public void CheckDamage(float[] values, DamageType[] types) {
		foreach(var shield in _shields) {
			// Each shield simulates from its own current health on the values already reduced by
			// earlier shields.
			shield.CheckDamage(values, types);
		}
	}
	

	public float ApplyDamage(float value, DamageType type = DamageType.Normal) {
		var totalCurrentShieldLife = 0f;
		// The loop keeps going after the damage runs out, so the total still covers every shield.
		foreach(var shield in _shields) {
			if(value > 0) {
				value = shield.ApplyDamage(value, type);
			}

			totalCurrentShieldLife += shield.health;
		}

		SetTotalShieldHealth(totalCurrentShieldLife);

		return value;
	}

	public void ApplyDamage(float[] values, DamageType[] types) {
		var totalCurrentShieldLife = 0f;
		foreach(var shield in _shields) {
			// Each entry is applied to the shield in turn, lowering its health and leaving the
			// remainder in place for the next shield.
			for(int i=0; i < values.Length; i++) {
				if(values[i] > 0) {
					values[i] = shield.ApplyDamage(values[i], types[i]);
				}
			}

			totalCurrentShieldLife += shield.health;
		}

		SetTotalShieldHealth(totalCurrentShieldLife);
	}

	private void SetTotalShieldHealth(float totalShieldLife) {
		// Skips the bar update when the total is unchanged. Negative totals clamp to 0, which
		// hides the bar.
		if(totalShieldLife == _totalShieldHealth) return;

		_totalShieldHealth = Mathf.Max(0, totalShieldLife);

		if(_totalShieldHealth > 0) {
			if(!_shieldBar.gameObject.activeSelf) {
				_shieldBar.gameObject.SetActive(true);
			}

			_shieldBar.SetValues(_totalShieldHealth, _controller.model.MaxHP);
		} else {
            _shieldBar.gameObject.SetActive(false);
		}
	}
}
