// VIP offers; the value is also the ad position reported. The VIP car goes by three names.
public enum VipType
{
    Bus = 1,
    CashSpeed = 2,
    TuHao = 3,
    Car = 6,
    Vip = Car,
    ShouChuo = Car
}
