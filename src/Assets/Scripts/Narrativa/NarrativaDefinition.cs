/// <summary>
/// The story of one kind of channel: its steps (pasos), what starts each of them and what the game allows while
/// the story goes on. Narrativa picks the definition of the channel and passes the game's events to it.
/// </summary>
public abstract class NarrativaDefinition
{
    public Narrativa parent;

    public abstract void Reset();

    public bool IsPasoStarted(int pasoNum)
    {
        return parent.IsPasoStarted(pasoNum);
    }

    public bool IsPasoCompleted(int pasoNum)
    {
        return parent.IsPasoCompleted(pasoNum);
    }

    public abstract void CheckEmpezarPaso(int pasoNum, bool extraSuccess = true, long extraNum = 0);
    public abstract void InitPaso(int pasoNum, bool extraSuccess = true, long extraNum = 0);

    // Events of the game
    public abstract void OnLoadSceneEvent();
    public abstract void OnNewDayEvent();
    public abstract void OnNewHourEvent();
    public abstract void OnChannelStatsUpdateEvent();
    public abstract void OnMoreThanOneCollaboratorEvent();
    public abstract void OnAddMoneyEvent(float totalmoney);
    public abstract void OnEventNotGoingEvent(bool payed);
    public abstract void OnVideoPublishEvent();
    public abstract void OnVideoEndEvent();
    public abstract void OnJoinedNetworkEvent();
    public abstract void OnFinEncargoEvent(bool success, long idFriend);
    public abstract void OnChangeExperienceEvent();
    public abstract void OnCanGoWorkEvent();
    public abstract void OnNewPCPurchasedEvent();
    public abstract void OnExamDoneEvent(bool pass, int mark);
    public abstract void OnConfigureMobileEvent(TechnologyDAO.EMobiles device);
    public abstract void OnChangeHouseEvent(int currentHouseNum);
    public abstract void OnNewInstrumentPurchasedEvent(InstrumentDAO.Instrument instrumentType);
    public abstract void OnNewUtensilioPurchasedEvent(UtensilioDAO.Utensilio utensilioType);
    public abstract void OnSocialMediaMyMessage();
    public abstract void OnSelfieMade();
    public abstract void OnFintutorialInicial();
    public abstract void OnTutorialCasa2InicioEnded();

    // What the story allows
    public abstract bool CanAccessEncargos();
    public abstract bool CanAccessTrabajo();
    public abstract bool CanAccessPresentations();
    public abstract bool CanAccessFerias();
    public abstract bool CanAccessBlackBerry();
    public abstract bool CanDiscountBlackBerry();
    public abstract bool CanDiscountIPhone();
    public abstract bool CanAccessIPhone();
    public abstract bool CanAccessSamsung();
    public abstract bool CanAccessNewPC();
    public abstract bool CanAccessChangeHouse(int numCurrentHouse);
    public abstract bool CanAccessWhenTutorial();

    // Objectives shown in the HUD (Narrativa.EObjetivo)
    public abstract bool IsVisualObjectiveActive(int objectiveNum);

    // Goals of the objectives that show a progress
    public abstract int RequisiteSubs_EndCasa2();
    public abstract int RequisiteVideos_ColabCasa3();
    public abstract int RequisiteVideos_EndCasa3();
    public abstract int RequisiteMessagePublish_Casa2();
    public abstract int RequisiteSelfies_Casa4();
}
