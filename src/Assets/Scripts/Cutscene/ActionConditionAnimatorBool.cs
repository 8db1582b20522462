/*
 * Condition that compares a bool parameter on a named character's animator with an expected value.
 * ReadXml fills the character, animation and value fields from child elements, and Update looks
 * the character up by name on every call.
 */
using System;
using System.Xml;
namespace Assets.Scripts.Cutscene
{
	internal class ActionConditionAnimatorBool : ActionConditionBase
	{
		public string CharacterName;
		public string Animation;
		public bool Value;
		private CharacterSystem.BaseCharacter character;
		public override void Update()
		{
			// When the character name is empty, the parent stage's action owner may supply one
			// through TryRenameCharacterName before the lookup below.
			if (base.ParentStage != null && base.ParentStage.ActionOwner != null && string.IsNullOrEmpty(this.CharacterName))
			{
				base.ParentStage.ActionOwner.TryRenameCharacterName(ref this.CharacterName);
			}
			this.character = MonoSingleton<GameController>.Instance.GetCharacterByName(this.CharacterName);
			// If no character is found, the previous state is kept rather than cleared.
			if (this.character != null)
			{
				this._state = (this.character.AnimController.Animator.GetBool(this.Animation) == this.Value);
			}
		}
		public override bool ReadXml(XmlReader subtree, ActionStage parent)
		{
			base.ReadXml(subtree, parent);
			string text = string.Empty;
			string a = string.Empty;
			try
			{
				subtree.MoveToContent();
				while (subtree.Read())
				{
					if (subtree.NodeType.Equals(XmlNodeType.Element))
					{
						text = subtree.Name;
						subtree.Read();
						a = subtree.Value;
						if (text != null)
						{
							if (!(text == "character"))
							{
								if (!(text == "animation"))
								{
									if (text == "value")
									{
										this.Value = Convert.ToBoolean(a);
									}
								}
								else
								{
									this.Animation = a;
								}
							}
							else
							{
								this.CharacterName = a;
							}
						}
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.LogError(ex.Message);
			}
			return false;
		}
	}
}
