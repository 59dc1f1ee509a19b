/*
 * Extends the engine model with a fixed set of named game joints and material pass slots.
 * InitializeJointNameMaps fills two static tables: a map from readable joint names to joint IDs,
 * and, for each ID, a list of candidate skeleton bone names. When animation data is updated, each
 * model resolves every joint ID to a skeleton index by trying those candidates in order.
 * GetJointIndex then returns the stored index. parse also copies each loaded animation's looping
 * flag from the animation table.
 */
using System;
using flash.utils;
using PlayScript.DynamicRuntime;
using engine.asset;
using engine.loader;
using game.actor;
using game.graphics;

namespace game.graphics
{
    // The joint index constants below are manually synchronized with the
    // joint names that RxModel gathers up in InitializeJointNameMaps().
    ///////////////////////////////////////////////////////////////////////////
    // main class
    ///////////////////////////////////////////////////////////////////////////
    public class RxModel : engine.graphics.RxModelBase
    {
        //1) Initialize NUM_JOINTS static public constants. (When adding new joint names in the models, set a new constant for this.)
		public const uint JOINT_L_HAND      = 0;
		public const uint JOINT_R_HAND      = 1;
		public const uint JOINT_L_ARM       = 2;
		public const uint JOINT_BACK        = 3;
		public const uint JOINT_NECK        = 4;
		public const uint JOINT_CHEST       = 5;
		public const uint JOINT_ROOT        = 6;
		public const uint JOINT_L_WRIST     = 7;
		public const uint JOINT_R_WRIST     = 8;
		public const uint JOINT_L_ANKLE     = 9;
		public const uint JOINT_R_ANKLE     = 10;
		public const uint JOINT_L_SHOULDER  = 11;
		public const uint JOINT_R_SHOULDER  = 12;
		public const uint JOINT_L_ELBOW     = 13;
		public const uint JOINT_R_ELBOW     = 14;
		public const uint JOINT_L_HIP       = 15;
		public const uint JOINT_R_HIP       = 16;
		public const uint JOINT_L_KNEE      = 17;
		public const uint JOINT_R_KNEE      = 18;
		/// <summary>
		/// Count of the IDs above, used to size both m_jointIndices and s_jointNames. A new joint
		/// needs an ID below this count, the count raised by one, a map entry and a list of bone
		/// names.
		/// </summary>
		public const uint NUM_JOINTS        = 19;

		// Material pass slots, the ones RxActor numbers (MATERIAL_PASS_*): the base pass, the team
		// overlay, the highlight and the imprint (the pass after the highlight).
		public const uint BASE_PASS = game.actor.RxActor.MATERIAL_PASS_BASE;
		public const uint TEAM_EFFECT = game.actor.RxActor.MATERIAL_PASS_VFX;
		public const uint HIGHLIGHT_EFFECT = game.actor.RxActor.MATERIAL_PASS_HIGHLIGHT;
		public const uint IMPRINT_EFFECT = game.actor.RxActor.MATERIAL_PASS_IMMUNE;

        //2) Initialize s_jointNames fields for all NUM_JOINTS fields in RxModel.InitializeJointNameMaps() function. (When adding new joint names in the models, set the name of the joint from the model(s) for their respective constant).
		private static dynamic                  s_jointNameMap;
		/// <summary>
		/// For each joint ID, the bone names to try against the skeleton, in order.
		/// </summary>
		private static _root.Vector<_root.Vector<string>> s_jointNames;
		
		/// <summary>
		/// Skeleton joint index for each joint ID of this model, filled by UpdateAnimationData.
		/// </summary>
		private _root.Vector<uint>              m_jointIndices;

        public RxModel()
        {
			m_jointIndices = new _root.Vector<uint>(NUM_JOINTS, true);
        }
        
		public static int GetJointID( string jointName)
		{
			// Gives -1 for any name not in the map; InitializeJointNameMaps must have run first.
			int result = -1;
			if (PlayScript.Dynamic.hasOwnProperty( (object)s_jointNameMap, jointName ))
			{
				result = PSConverter.ToInt( (object)s_jointNameMap[jointName] );
			}
			
			return(result);
		}

		/// <summary>
		/// Must run before any model's UpdateAnimationData, because that method indexes
		/// s_jointNames. Calling it again replaces both tables with new ones.
		/// </summary>
		public static void InitializeJointNameMaps()
		{
			 s_jointNameMap = _root.Object_fn.Object();
			 //3) Map a readable joint name to a NUM_JOINTS constant.
			 s_jointNameMap[ "leftHand"      ] = JOINT_L_HAND;
			 s_jointNameMap[ "rightHand"     ] = JOINT_R_HAND;
			 s_jointNameMap[ "leftArm"       ] = JOINT_L_ARM;
			 s_jointNameMap[ "back"          ] = JOINT_BACK;
			 s_jointNameMap[ "neck"          ] = JOINT_NECK;
			 s_jointNameMap[ "chest"         ] = JOINT_CHEST;
			 s_jointNameMap[ "pelvis"        ] = JOINT_ROOT;
			 s_jointNameMap[ "leftWrist"     ] = JOINT_L_WRIST;
			 s_jointNameMap[ "rightWrist"    ] = JOINT_R_WRIST;
			 s_jointNameMap[ "leftAnkle"     ] = JOINT_L_ANKLE;
			 s_jointNameMap[ "rightAnkle"    ] = JOINT_R_ANKLE;
			 s_jointNameMap[ "leftShoulder"  ] = JOINT_L_SHOULDER;
			 s_jointNameMap[ "rightShoulder" ] = JOINT_R_SHOULDER;
			 s_jointNameMap[ "leftElbow"     ] = JOINT_L_ELBOW;
			 s_jointNameMap[ "rightElbow"    ] = JOINT_R_ELBOW;
			 s_jointNameMap[ "leftHip"       ] = JOINT_L_HIP;
			 s_jointNameMap[ "rightHip"      ] = JOINT_R_HIP;
			 s_jointNameMap[ "leftKnee"      ] = JOINT_L_KNEE;
			 s_jointNameMap[ "rightKnee"     ] = JOINT_R_KNEE;
			 
			 s_jointNames = new _root.Vector<_root.Vector<string>>( NUM_JOINTS, true );
			 for (uint i=0; i < NUM_JOINTS; ++i)
			 {
			 	s_jointNames[i] = new _root.Vector<string>();
			 }
			
            //4) Initialize s_jointNames fields for all NUM_JOINTS fields
			//R:* labeled bone configuration details.
			s_jointNames[JOINT_L_HAND].push("B:R:Attach_Hand_L");
            s_jointNames[JOINT_L_HAND].push("B:R:AttachHand_L");
			s_jointNames[JOINT_L_HAND].push("R:AttachHand_L");
            s_jointNames[JOINT_L_HAND].push("R:Attach_Hand_L");

			s_jointNames[JOINT_R_HAND].push("B:R:Attach_Hand_R");
            s_jointNames[JOINT_R_HAND].push("B:R:AttachHand_R");
			s_jointNames[JOINT_R_HAND].push("R:AttachHand_R");
            s_jointNames[JOINT_R_HAND].push("R:Attach_Hand_R");
            
			s_jointNames[JOINT_L_ARM].push("CharL_BoundWrist");		// old hardcoded index name from MaxMocap
            s_jointNames[JOINT_L_ARM].push("B:R:Attach_Forearm_L");
            s_jointNames[JOINT_L_ARM].push("B:R:AttachForearm_L");
            s_jointNames[JOINT_L_ARM].push("R:AttachForearm_L");
			s_jointNames[JOINT_L_ARM].push("R:Attach_Forearm_L");
            
			s_jointNames[JOINT_BACK].push("B:R:AttachBack_M");
            s_jointNames[JOINT_BACK].push("R:AttachBack_M");
			
            s_jointNames[JOINT_NECK].push("B:R:Head_M");
            s_jointNames[JOINT_NECK].push("R:Head_M");
            s_jointNames[JOINT_NECK].push("B:R:Neck_M");
            s_jointNames[JOINT_NECK].push("R:Neck_M");
            
			s_jointNames[JOINT_CHEST].push("B:R:Chest_M");
            s_jointNames[JOINT_CHEST].push("R:Chest_M");
            
			s_jointNames[JOINT_ROOT].push("B:R:Root_M");
            s_jointNames[JOINT_ROOT].push("R:Root_M");
            
			s_jointNames[JOINT_L_WRIST].push("B:R:Wrist_L");
			s_jointNames[JOINT_L_WRIST].push("R:Wrist_L");
            
			s_jointNames[JOINT_R_WRIST].push("B:R:Wrist_R");
			s_jointNames[JOINT_R_WRIST].push("R:Wrist_R");
            
			s_jointNames[JOINT_L_ANKLE].push("B:R:Ankle_L");
			s_jointNames[JOINT_L_ANKLE].push("R:Ankle_L");
            
			s_jointNames[JOINT_R_ANKLE].push("B:R:Ankle_R");
			s_jointNames[JOINT_R_ANKLE].push("R:Ankle_R");
            
			s_jointNames[JOINT_L_SHOULDER].push("B:R:Shoulder_L");
			s_jointNames[JOINT_L_SHOULDER].push("R:Shoulder_L");
            
			s_jointNames[JOINT_R_SHOULDER].push("B:R:Shoulder_R");
			s_jointNames[JOINT_R_SHOULDER].push("R:Shoulder_R");
            
			s_jointNames[JOINT_L_ELBOW].push("B:R:Elbow_L");
			s_jointNames[JOINT_L_ELBOW].push("R:Elbow_L");
            
			s_jointNames[JOINT_R_ELBOW].push("B:R:Elbow_R");
			s_jointNames[JOINT_R_ELBOW].push("R:Elbow_R");
            
			s_jointNames[JOINT_L_HIP].push("B:R:Hip_L");
			s_jointNames[JOINT_L_HIP].push("R:Hip_L");
            
			s_jointNames[JOINT_R_HIP].push("B:R:Hip_R");
			s_jointNames[JOINT_R_HIP].push("R:Hip_R");
            
			s_jointNames[JOINT_L_KNEE].push("B:R:Knee_L");
			s_jointNames[JOINT_L_KNEE].push("R:Knee_L");
            
			s_jointNames[JOINT_R_KNEE].push("B:R:Knee_R");
			s_jointNames[JOINT_R_KNEE].push("R:Knee_R");
		}
		
		public override void Delete()
		{
			// Cleared before the base Delete runs. After this, UpdateAnimationData still calls the
			// base method but then returns false.
			m_jointIndices = null;
			base.Delete();
		}

		public override uint  GetJointIndex( uint jointID )
		{
			// jointID must be below NUM_JOINTS. The result is 0 both for a joint at skeleton index
			// 0 and for a joint where none of the candidate names matched.
			return(m_jointIndices[jointID]);
		}

        public override bool    UpdateAnimationData(global::away3d.skeleton.Skeleton modelSkeleton, _root.Vector<global::away3d.skeleton.SkeletonAnimationSequence> animSequences)
		{
			// The base update runs first, and the loop below reads m_skeleton afterwards.
			if (!base.UpdateAnimationData(modelSkeleton, animSequences))
			{
				return(false);
			}
			
			if (m_jointIndices == null)
				return false; 

			for (uint i = 0; i < NUM_JOINTS; ++i )
			{
				_root.Vector<string> names = s_jointNames[i];
				
				// reset anyway to stop using the previous model's name for the joint if the lookup fails!
				m_jointIndices[i] = 0;
				
				if (m_skeleton != null)
				{
					foreach (string name in names)
					{			
						// For example, JOINT_L_ARM tries five names in order; a skeleton that
						// holds only "R:AttachForearm_L" maps the joint to that bone's index.
						int index = m_skeleton.jointIndexFromName( name );
						if (index != -1)
						{
							m_jointIndices[i] = (uint)index;
							break;
						}
					}
				}
			}
			
			return(true);
		}
		
		public virtual RxModel instance()
        {
			// The new model gets its own joint index vector from the constructor and takes the
			// rest of its data through Copy.
			RxModel model = new RxModel();
            model.Copy(this);
            return(model) ;
        }
        
		public override bool parse(ByteArray data, string url, uint numTangentVectors, RxAssetManager assetManager, bool isAnimation)
		{
			bool result = base.parse( data, url, numTangentVectors, assetManager, isAnimation);
			
			// Looping is taken from the animation table entry that matches this model's URL and
			// the animation's name. Animations with no entry keep their current looping value.
			if (result && m_skeleton != null && m_animsLoaded != null)
			{
				 for (int i = 0; i < m_animsLoaded.length; ++i)
				 {
					// fetch anim names from m_animsLoaded[i].name
					string name = m_animsLoaded[i].name;
					RxAnimationClip clip = RxAnimationTable.instance.GetClipByName(m_url, name);
					if (clip != null)
					{
						// transfer looping flag
						m_animsLoaded[i].looping = clip.loops;
					}
				 }
			}
			
			return(result);
		}
    }
}// package game.graphics
