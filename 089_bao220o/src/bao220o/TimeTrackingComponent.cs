namespace bao220o
{
    class TimeTrackingComponent : TimeTrackingComponentBase, aZS
    {
        public TimeTrackingComponent()
        {
        }

        public TimeTrackingComponent(OperationContext d)
        {
            aZC.XB(d, this);
        }
    }
}
