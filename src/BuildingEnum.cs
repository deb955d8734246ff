// Whether a ConfigID names a building or a facility.
public enum BuildingEnum
{
    Building,
    facility
}
