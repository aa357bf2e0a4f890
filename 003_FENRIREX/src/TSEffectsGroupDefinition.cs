using UnityEngine;
using System.Collections.Generic;
using System;
using FENRIREX;

namespace FENRIREX
{
	/// <summary>
	/// All the definitions need for each playable contained within a group. The user data (mutable) objects are created using these
	/// definitions, that are stored on the TSEffectGroup component.
	/// </summary>
	[Serializable, CreateAssetMenu(menuName = "FENRIREX/TSEffectsGroup", fileName = "TSEffectsGroup")]
	public class TSEffectsGroupDefinition : ScriptableObject, ISerializationCallbackReceiver
	{
		/// <summary>
		/// Each list becomes one runtime playable per entry when TSEffectsGroup.Init runs. Later
		/// edits to the asset don't reach a group that has already initialised.
		/// </summary>
		public List<TSPlayableTweenObjectDefinition> tweens = new List<TSPlayableTweenObjectDefinition>();
		public List<TSPlayableAudioObjectDefinition> audios = new List<TSPlayableAudioObjectDefinition>();
		public List<TSPlayableAnimationObjectDefinition> animations = new List<TSPlayableAnimationObjectDefinition>();
		public List<TSPlayableParticleSystemObjectDefinition> particleSystems = new List<TSPlayableParticleSystemObjectDefinition>();
		public List<TSPlayableObjectDefinition> customs = new List<TSPlayableObjectDefinition>();

        /// <summary>
        /// Gives each instance its own id. Guid isn't a type Unity serializes, so a new one is
        /// likely made on every load.
        /// </summary>
        [HideInInspector]
        public Guid editorGuid = Guid.NewGuid();

        /// <summary>
        /// Renames each entry from its index, so reordering a list renames its entries.
        /// </summary>
        public void OnValidate()
        {
            if (Application.isEditor)
            {
                for (int i = 0; i < tweens.Count; i++)
                    tweens[i].UpdateName(i);
                for (int i = 0; i < audios.Count; i++)
                    audios[i].UpdateName(i);
                for (int i = 0; i < animations.Count; i++)
                    animations[i].UpdateName(i);
                for (int i = 0; i < particleSystems.Count; i++)
                    particleSystems[i].UpdateName(i);
                for (int i = 0; i < customs.Count; i++)
                    customs[i].UpdateName(i);
            }
        }

        /// <summary>
        /// Entries can't run a constructor when added in the inspector. Defaults are applied here
        /// the first time each one is serialized, and the flag keeps later values from being
        /// overwritten.
        /// </summary>
        public void OnBeforeSerialize()
		{
			for (int i = 0; i < tweens.Count; i++)
			{
				//Initialize the default values when first added, since they are plain structures the constructor can not be called for them.
				if (!tweens[i].didSetDefaultValues)
					tweens[i].SetDefaultValues();
			}

			for (int i = 0; i < audios.Count; i++)
			{
				//Initialize the default values when first added, since they are plain structures the constructor can not be called for them.
				if (!audios[i].didSetDefaultValues)
					audios[i].SetDefaultValues();
			}

			for (int i = 0; i < animations.Count; i++)
			{
				//Initialize the default values when first added, since they are plain structures the constructor can not be called for them.
				if (!animations[i].didSetDefaultValues)
					animations[i].SetDefaultValues();
			}

			for (int i = 0; i < particleSystems.Count; i++)
			{
				//Initialize the default values when first added, since they are plain structures the constructor can not be called for them.
				if (!particleSystems[i].didSetDefaultValues)
					particleSystems[i].SetDefaultValues();
			}
			for (int i = 0; i < customs.Count; i++)
			{
				//Initialize the default values when first added, since they are plain structures the constructor can not be called for them.
				if (!customs[i].didSetDefaultValues)
					customs[i].SetDefaultValues();
			}

		}



		public void OnAfterDeserialize()
		{

		}
	}
}
