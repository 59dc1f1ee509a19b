using engine.asset;
using engine.core;
using engine.math;
using game.asset;
using game.core;
using game.graphics;
using game.graphics.vfx;
using game.ui3d.hud;
using PlayScript;
using PlayScript.DynamicRuntime;
using System.Dynamic;
using System.Linq;
using _root;
namespace game.actor{public partial class RxActorState:RxActor{private static PSGetIndex s_vfxDataIndex;
/// <summary>
/// Returns an empty list when the difficulty has no column in ABILITY_SET_COLUMN_NAMES or that
/// column is null. The size warning fires only when the table does not have 6 entries, one per
/// difficulty.
/// </summary>
public static Array GetAbilityList(string spawnerName){Array @as=new Array();RxAssetCSV rxAssetCSV=RxMaster.GetSpawnerCSV();uint difficulty=RxMaster.GetDifficulty();if(difficulty>=ABILITY_SET_COLUMN_NAMES.length){return @as;}string text=PSConverter.ImplicitToString((ABILITY_SET_COLUMN_NAMES[difficulty]));if(text==null){if(ABILITY_SET_COLUMN_NAMES.length!=6){RxLog.Error(("s_abilitySetColumnName does not have the same number of entries as the number of difficulties"),null);}return @as;}string text2=rxAssetCSV.GetMappedString(text,spawnerName);if(!AddAbilitySetAbilitiesByName(@as,RxGlobalAssets.s_abilitySetCSV,text2)){RxLog.Error(("Spawner "+spawnerName+" has an undefined ability switch/set: "+text2),null);return @as;}return @as;}public static Array GetAbilityListWithDependencies(string spawnerName){Array array=GetAbilityList(spawnerName);Array dependentSpawnersList=GetDependentSpawnersList(spawnerName,array);int @int=PSConverter.ToInt(dependentSpawnersList.length);for(int i=0;i<(@int);++i){Array abilityList=GetAbilityList(PSConverter.ToString(dependentSpawnersList[i]));
// Entries are appended without removing duplicates, so an ability shared by two spawners appears
// twice. Dependents are looked up one level deep only: their own dependents are not expanded.
Array array2=abilityList;string key;Array.ArrayEnumeratorStruct enumerator=Array.GetValueEnumerator(array2);while(enumerator.MoveNext()){key=PSConverter.ToString(enumerator.Current);array.push(key);}}return array;}public static Array GetDependentSpawnersList(string spawnerName,Array abilities){if(abilities==null){abilities=GetAbilityList(spawnerName);}Array @as=new Array();int @int=PSConverter.ToInt(abilities.length);for(int i=0;i<@int;++i){string stringFromAbilitiesData=GetStringFromAbilitiesData(("spawner"),PSConverter.ToString(abilities[i]));if(stringFromAbilitiesData!=null){@as.push(stringFromAbilitiesData);}}return @as;}public virtual void SwapCharacter(RxCharacterSwapData swapData,int priority){if(priority<0){RxLog.Error(("SwapCharacter - bad priority"),null);return;}if((m_characterSwaps.length<=priority)){for(int @int=PSConverter.ToInt(m_characterSwaps.length-1d);@int<priority;++@int){m_characterSwaps.push(null);}}m_characterSwaps[priority]=swapData;
// ClearCharacter does not call ReloadCharacter, so the visuals change only on the next reload.
// Out-of-range priorities are ignored.
ReloadCharacter();}public virtual void ClearCharacter(int priority){if(priority<0){RxLog.Error(("ClearCharacter - invalid priority"),null);return;}if((priority<m_characterSwaps.length)){m_characterSwaps[priority]=null;}}public virtual void ReloadCharacter(){RxCharacterPartsAssembler partsAssembler=m_itemModels.GetPartsAssembler();if(partsAssembler==null){RxLog.Error(("ReloadCharacter - no parts assembler"),null);return;}m_attachmentScale=1;CalcGlobalScale(m_spawnerName);m_oldModelName=m_modelName;m_modelName=null;m_animSuite=null;InitializeCharacterData();InitializeActorVisuals();if(m_materialFX!=null&&m_materialFX.length>0U){Vector<RxWorldMaterialFX> vector=(Vector<RxWorldMaterialFX>)PSConverter.UntypedToObject(m_materialFX[m_materialFX.length-1d]);if(vector!=null&&vector.length>0U){RxWorldMaterialFX relevantFx=vector[vector.length-1d];ApplyMaterialFX(relevantFx);}}ClearBounds();SetUpBound(false);}public override void CalcGlobalScale(string spawnerName){if(IsCharacterSwapped()){if(UseSpawnerScaleForCharacterSwap()){base.CalcGlobalScale(spawnerName);return;}m_globalScale=1;return;}base.CalcGlobalScale(spawnerName);}
/// <summary>
/// The actor's own ability set is handled through LoadOrUnloadAbilitySetVFX. The later loop covers
/// only the abilities of dependent spawners. text2 stays null when there is no column for the
/// difficulty. Sequences for the spawner are loaded or unloaded at the end in every case, so the
/// same flag must be passed when loading and when unloading.
/// </summary>
protected virtual void LoadOrUnloadAbilities(bool loading){RxAssetManager currentAssetManagerCurrentMap=RxMain.instance.GetAssetManagerCurrentMap();RxAssetCSV rxAssetCSV=RxMaster.GetSpawnerCSV();uint difficulty=RxMaster.GetDifficulty();string text;string text2=null;if(difficulty<ABILITY_SET_COLUMN_NAMES.length){text=PSConverter.ImplicitToString((ABILITY_SET_COLUMN_NAMES[difficulty]));if(text!=null)
{text2=rxAssetCSV.GetMappedString(text,m_spawnerName);if(text2!=null&&text2.Length>0){LoadOrUnloadAbilitySetVFX(text2,loading);}}else{if(ABILITY_SET_COLUMN_NAMES.length!=6U){RxLog.Error(("s_abilitySetColumnName does not have the same number of entries as the number of difficulties"),null);}else{RxLog.Error(("Spawner has an undefined ability set column"),Object_fn.Object(new string[]{("spawner"),("difficulty"),("abilitySetColumnName"),("abilitySetColumnNames")},new object[]{m_spawnerName,difficulty,text,ABILITY_SET_COLUMN_NAMES}));}}}Array array=new Array();if(!AddAbilitySetAbilitiesByName(array,RxGlobalAssets.s_abilitySetCSV,text2)){RxLog.Error(("Spawner "+m_spawnerName+" has an undefined ability switch/set: "+text2),null);
}if(array.length>0U){Array dependentSpawnersList=GetDependentSpawnersList(m_spawnerName,array);Array array2=new Array();int @int=0;for(;@int<dependentSpawnersList.length;++@int){Array abilityList=GetAbilityList(PSConverter.ToString(dependentSpawnersList[@int]));Array array3=abilityList;string key;Array.ArrayEnumeratorStruct enumerator=Array.GetValueEnumerator(array3);while(enumerator.MoveNext()){key=PSConverter.ToString(enumerator.Current);array2.push(key);}}@int=0;for(;@int<array2.length;++@int){if((RxGlobalAssets.s_abilitiesCSV.RowExists(PSConverter.ToString(array2[@int]))||RxMaster.IsPVP()&&RxGlobalAssets.s_pvpabilitiesCSV.RowExists(PSConverter.ToString(array2[@int])))){RxAbilities.LoadOrUnloadAbilityVFX(PSConverter.ToString(array2[@int]),loading,null);}else{RxLog.Error(("Ability does not exist attempting to load vfx"),Object_fn.Object(new string[]{("abilityName"),("spawnerName")},new object[]{array2[@int],m_spawnerName}));}
}}RxSpawner.LoadOrUnloadSequences(m_spawnerName,currentAssetManagerCurrentMap,loading);}public virtual void LoadOrUnloadAbilitySetVFX(string abilitySetName,bool loading){Array @as=new Array();
// An ability counts as valid if it has a row in the abilities CSV, or in the PvP abilities CSV
// while in PvP mode. Missing abilities are logged and skipped rather than stopping the loop.
if(!AddAbilitySetAbilitiesByName(@as,RxGlobalAssets.s_abilitySetCSV,abilitySetName)){RxLog.Error(("Spawner "+GetSpawnerName()+" has an undefined ability switch/set: "+abilitySetName),null);}for(int @int=0;@int<@as.length;++@int){if((RxGlobalAssets.s_abilitiesCSV.RowExists(PSConverter.ToString(@as[@int]))||RxMaster.IsPVP()&&RxGlobalAssets.s_pvpabilitiesCSV.RowExists(PSConverter.ToString(@as[@int])))){RxAbilities.LoadOrUnloadAbilityVFX(PSConverter.ToString(@as[@int]),loading,null);}else{RxLog.Error(("Ability does not exist attempting to load vfx"),Object_fn.Object(new string[]{("abilityName"),("spawnerName")},new object[]{@as[@int],GetSpawnerName()}));}
}}public virtual int GetLoadHandle(){return m_loadHandle;}public virtual void AddPendingSequenceVFX(RxVFXData vfxData){if((m_pendingVFX.indexOf(vfxData)!=(-1))){return;}if((m_pendingVFX.length>20)){if(s_vfxDataIndex==null){s_vfxDataIndex=new PSGetIndex();}Vector<RxVFXData> vector=s_vfxDataIndex.GetIndexToReference<Vector<RxVFXData>>(m_vfxData,vfxData.GetName());
// A duplicate vfxData is ignored. Once more than 20 are pending, the new one is not queued.
// Instead it is removed from m_vfxData under its name, and the name's entry is deleted when its
// list becomes empty.
if(vector!=null){int num=vector.indexOf(vfxData);if(num!=(-1)){vector.splice(num,1);if((vector!=null&&vector.length==0U)){Support.Delete(m_vfxData,vfxData.GetName());}}}else{RxLog.Error(("Tried to remove a pending VFX from m_vfxData, but it didn't exist"),Object_fn.Object(new string[]{("name"),("actorSpawnerName"),("sequenceName"),("abilityName")},new object[]{vfxData.GetName(),(vfxData.GetActor()==null?"null":vfxData.GetActor().GetSpawnerName()),
(vfxData.GetSequence()==null?(object)"null":vfxData.GetSequence().currentSequence),(vfxData.GetSequence()==null?(object)"null":vfxData.GetSequence().GetAbility())}));}}else{m_pendingVFX.push(vfxData);}}public override void RemovePendingSequenceVFX(RxVFXData vfxData){for(int @int=0;@int<m_pendingVFX.length;++@int){if(m_pendingVFX[@int]==vfxData){m_pendingVFX.splice(@int,1);break;}}}public virtual void SetLastAnim(RxAnimData lastAnim){m_lastAnim=lastAnim;}public virtual RxAnimData GetLastAnim(){return m_lastAnim;}public virtual void ConsiderInterrupt(string condition){if(m_sequence!=null){m_sequence.ConsiderInterrupt(condition);}Vector<object>.VectorEnumeratorStruct enumerator=Vector<object>.GetValueEnumerator(RxUtilities.GetDictionaryKeys(m_abilitySequences));RxSequence rxSequence;while((enumerator.MoveNext())){rxSequence=(RxSequence)enumerator.Current;rxSequence.ConsiderInterrupt(condition);}}public virtual void SetHealthBarOverride(bool hasHealthBar,bool noHealthBar){m_healthBarOverride=hasHealthBar;
// A health bar is created only while the enemyLifeBars setting is false. The launch parameter
// enables the mini bar for entity type 1 that is not a barrel class. Either override then takes
// precedence, and setting both is rejected. No new bar is made while one is already visible.
m_noHealthBarOverride=noHealthBar;InitHealthBar();}protected virtual bool CanCreateHealthBar(){return !RxLocalSettings.GetBoolean(("enemyLifeBars"));}protected virtual void InitHealthBar(){if(!CanCreateHealthBar()){return;}bool flag=(RxLaunchParameters.GetNumber(("actorminihealthbar"))==1)&&(GetEntityType()==1&&!IsBarrelClass(GetClass()));if((m_healthBarOverride&&m_noHealthBarOverride)){RxLog.Error(("RxActorState.InitHealthBar - illegal contradictory health bar overrides"),Object_fn.Object(new string[]{("spawnerName")},new object[]{m_spawnerName}));return;}if((m_healthBarOverride)){flag=true;}else{if((m_noHealthBarOverride)){flag=false;}}if(flag){if(!IsHealthBarVisible())
{m_healthBar3D=new RxActorHealthBar(this);m_healthBar3D.Show();}}else{RemoveHealthBar();}}public override string GetVFXDebugText(){string text=base.GetVFXDebugText();if(m_loadingVFXChain!=null){text=text+m_loadingVFXChain.GetName()+"\n";}Vector<RxWorldFXChain>.VectorEnumeratorStruct enumerator=Vector<RxWorldFXChain>.GetValueEnumerator(m_vfxChains);RxWorldFXChain rxWorldFXChain;while((enumerator.MoveNext())){rxWorldFXChain=enumerator.Current;if(rxWorldFXChain!=null){
// Debug positions set only x and z, and are ignored until the matching position object exists.
text=text+rxWorldFXChain.GetName()+"\n";}}return text;}public virtual void SetDebugNode(int node){m_simNode=node;}public virtual void SetDebugPos(double x,double z){if(m_simPosition!=null){m_simPosition.x=((float)x);m_simPosition.z=((float)z);}}public virtual void SetDebugTargetActor(RxActor target){m_simTarget=target;}public virtual void SetDebugTargetPos(double x,double z){if(m_simTargetPosition!=null){m_simTargetPosition.x=((float)x);m_simTargetPosition.z=((float)z);}}private void RequestEquipmentModelsRefresh(){m_refreshEquipmentModels=true;}
}}

namespace game.actor{public class RxActorStateBuffData:Object{public string m_sourceName;public double m_remainingDuration;public double m_statBonus;public int m_stat=500+16;public string m_basicAttackOverride;public string m_duplicateGroupId;}}

namespace game.actor{public class RxAnimation:Object{private RxModel m_model;private string m_animSuite;
/// <summary>
/// Calling Play with the current name does not restart the clip; it only returns the clip's length.
/// Any other name goes through ForcePlay. m_name starts null, so the first Play always forces.
/// </summary>
private string m_name;public RxAnimation(RxModel model,string animSuite){if(animSuite==null){RxLog.Warning(("null suite specified for animation"),Object_fn.Object(new string[]{("url")},new object[]{model.GetURL()}));}m_model=model;m_animSuite=animSuite;m_name=null;}public virtual string name{get{return m_name;}}public virtual double Play(string name,string stance,double blend,double timeScale){if(name!=m_name){return ForcePlay(name,stance,blend,timeScale);}RxAnimationClip clip=RxAnimationTable.instance.GetClip(m_model.GetURL(),m_animSuite,stance,name);return clip.length;}public virtual double ForcePlay(string name,string stance,double blend,double timeScale){RxAnimationClip clip=RxAnimationTable.instance.GetClip(m_model.GetURL(),m_animSuite,stance,name);
// Returns 0 when the clip is missing, there is no animator, or play fails. m_name changes only on
// success, and the time scale is applied before play is attempted.
if(clip!=null){if(m_model.skelAnimator==null){return 0;}SetTimeScale(timeScale);if(!m_model.skelAnimator.play(clip.name,blend)){return 0;}m_name=name;return clip.length;}return 0;}public virtual void Stop(){if(m_model!=null&&m_model.skelAnimator!=null){m_model.skelAnimator.stop();}}public virtual void ResetName(){m_name=null;}public virtual void SetTimeScale(double timeScale){if(m_model!=null&&m_model.skelAnimator!=null){m_model.skelAnimator.timeScale=timeScale;}}}}

namespace game.actor{public class RxAnimationClip:Object{private string m_name;private double m_length=double.NaN;
/// <summary>
/// The constructor always overwrites the NaN default length, so a clip built here has the length it
/// was given.
/// </summary>
private bool m_loops;public RxAnimationClip(string name,double length,bool loops){m_name=name;m_length=length;m_loops=loops;}public virtual string name{get{return m_name;}}public virtual double length{get{return m_length;}}public virtual bool loops{get{return m_loops;}}}}
