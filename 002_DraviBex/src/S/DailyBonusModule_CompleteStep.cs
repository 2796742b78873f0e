namespace S
{
    [MessagePack.MessagePackObject(false)]
    public class DailyBonusModule_CompleteStep
    {
    }
}
