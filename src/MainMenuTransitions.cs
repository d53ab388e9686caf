/*
 * Registers the menu's navigation graph with a transition manager: each entry names a source
 * state, a target state or scene, and a trigger. The flow runs from Start through an optional
 * social login and Incentives into MainMenu. MainMenu fans out to the shops, settings,
 * customization screens, event screens and scene loads into InGame. Most screens also get a Back
 * restore entry. A key press logs texture reference counts for debugging.
 */
using UnityEngine;

public class MainMenuTransitions : GUI3DTransitionList {
    public MainMenuTransitions(){
    }
    /// <summary>
    /// The same trigger is registered from several source states, so the current state decides
    /// which screen opens. For example, GoHardCashShop is registered from MainMenu, Shop and every
    /// Select screen.
    /// </summary>
    public override void LoadList(GUI3DTransitionManager TransitionManager){
        // Only the startup entries from Start, LoginSocial and Incentives pass false as the last
        // argument; every other AddTransition here passes true.
        TransitionManager.AddTransition("Start","Incentives","GoMainMenu",true,true,false);
        TransitionManager.AddTransition("Start","LoginSocial","GoLoginSocial",true,true,false);
        TransitionManager.AddTransition("LoginSocial","Incentives","GoMainMenu",true,true,false);
        // Both startup routes meet at Incentives before reaching the MainMenu hub, and GoMainMenu
        // is the trigger at every step.
        TransitionManager.AddTransition("Incentives","MainMenu","GoMainMenu",true,true,false);
        TransitionManager.AddTransition("MainMenu","Settings","GoSettings",true,true,true);
        TransitionManager.AddTransition("MainMenu","Preferences","GoPreferences",true,true,true);
        TransitionManager.AddTransition("MainMenu","Shop","GoShop",true,true,true);
        TransitionManager.AddTransition("MainMenu","HardCashShop","GoHardCashShop",true,true,true);
        TransitionManager.AddTransition("MainMenu","MissionStatus","GoMissionStatus",true,true,true);
        TransitionManager.AddTransition("MainMenu","CheatConsole","GoCheatConsole",true,true,true);
        TransitionManager.AddTransition("MainMenu","Leaderboard","GoLeaderboard",true,true,true);
        TransitionManager.AddTransition("Settings","Credits","GoCredits",true,true,true);
        TransitionManager.AddTransition("Settings","CheatConsole","GoCheatConsole",true,true,true);
        // Scene-load entries give a trigger and a scene name instead of a target state. LoadInGame
        // loads InGame from MainMenu, Settings, Mob, Versus, Shop and SelectLevel.
        TransitionManager.AddLoadSceneTransition("MainMenu","LoadInGame",true,"InGame",true,true,true);
        TransitionManager.AddLoadSceneTransition("MainMenu","LoadCredits",true,"Credits",true,true,true);
        TransitionManager.AddTransition("MainMenu","MoreGames","GoMoreGames",true,true,true);
        TransitionManager.AddTransition("MainMenu","Mob","GoMob",true,true,true);
        TransitionManager.AddTransition("MainMenu","Versus","GoVersus",true,true,true);
        TransitionManager.AddLoadSceneTransition("Settings","LoadInGame",true,"InGame",true,true,true);
        TransitionManager.AddLoadSceneTransition("Mob","LoadInGame",true,"InGame",true,true,true);
        TransitionManager.AddLoadSceneTransition("Versus","LoadInGame",true,"InGame",true,true,true);
        TransitionManager.AddLoadSceneTransition("SelectLevel","LoadInGame",true,"InGame",true,true,true);
        // GoNext moves the customization chain forward: Preferences goes to SelectBoosts,
        // SelectBoosts to SelectLevel, and SelectLevel loads InGame.
        TransitionManager.AddLoadSceneTransition("SelectLevel","GoNext",true,"InGame",true,true,true);
        TransitionManager.AddTransition("Preferences","SelectCharacter","GoSelectCharacter",true,true,true);
        TransitionManager.AddTransition("Preferences","SelectHat","GoSelectHat",true,true,true);
        TransitionManager.AddTransition("Preferences","SelectScarf","GoSelectScarf",true,true,true);
        TransitionManager.AddTransition("Preferences","SelectSnowboard","GoSelectSnowboard",true,true,true);
        TransitionManager.AddTransition("Preferences","SelectBoosts","GoNext",true,true,true);
        TransitionManager.AddTransition("SelectCharacter","Shop","GoShop",true,true,true);
        TransitionManager.AddTransition("Shop","HardCashShop","GoHardCashShop",true,true,true);
        TransitionManager.AddLoadSceneTransition("Shop","LoadInGame",true,"InGame",true,true,true);
        TransitionManager.AddTransition("SelectCharacter","HardCashShop","GoHardCashShop",true,true,true);
        TransitionManager.AddTransition("SelectHat","HardCashShop","GoHardCashShop",true,true,true);
        TransitionManager.AddTransition("SelectScarf","HardCashShop","GoHardCashShop",true,true,true);
        TransitionManager.AddTransition("SelectSnowboard","HardCashShop","GoHardCashShop",true,true,true);
        TransitionManager.AddTransition("SelectBoosts","HardCashShop","GoHardCashShop",true,true,true);
        TransitionManager.AddTransition("SelectLevel","HardCashShop","GoHardCashShop",true,true,true);
        TransitionManager.AddTransition("SelectBoosts","SelectLevel","GoNext",true,true,true);
        // Back entries take only a state and a trigger. Start, LoginSocial, Incentives and
        // MainMenu have no Back entry registered here.
        TransitionManager.AddRestoreTransition("MoreGames","Back",true,true);
        TransitionManager.AddRestoreTransition("Settings","Back",true,true);
        TransitionManager.AddRestoreTransition("Preferences","Back",true,true);
        TransitionManager.AddRestoreTransition("Shop","Back",true,true);
        TransitionManager.AddRestoreTransition("HardCashShop","Back",true,true);
        TransitionManager.AddRestoreTransition("SelectCharacter","Back",true,true);
        TransitionManager.AddRestoreTransition("SelectHat","Back",true,true);
        TransitionManager.AddRestoreTransition("SelectScarf","Back",true,true);
        TransitionManager.AddRestoreTransition("SelectSnowboard","Back",true,true);
        TransitionManager.AddRestoreTransition("SelectBoosts","Back",true,true);
        TransitionManager.AddRestoreTransition("SelectLevel","Back",true,true);
        TransitionManager.AddRestoreTransition("Mob","Back",true,true);
        TransitionManager.AddRestoreTransition("MissionStatus","Back",true,true);
        TransitionManager.AddRestoreTransition("CheatConsole","Back",true,true);
        TransitionManager.AddRestoreTransition("Leaderboard","Back",true,true);
        TransitionManager.AddRestoreTransition("Credits","Back",true,true);
        TransitionManager.AddRestoreTransition("Versus","Back",true,true);
    }
    /// <summary>
    /// Pressing L logs the reference counts of the volatile textures tracked by the global GUI3D
    /// parameters.
    /// </summary>
    void Update(){
        if(Input.GetKeyDown(KeyCode.L)){
            GUI3DGlobalParameters.Instance.LogVolatileTexturesRefCount();
        }
    }
}
