namespace Urbemis.Constants
{
    /// <summary>
    /// The modules and construction phases a user can switch, restore or ask guidance for. Area*
    /// names are AreaSource's setting keys; Construction* and ConstructionMit* names are the
    /// phase-type parts of Construction's setting keys.
    /// </summary>
    public enum NavAction
    {
        None,
        LandUse,
        AreaNatGas,
        AreaHearth,
        AreaLandscape,
        AreaConsumer,
        AreaCoating,
        OperationalVehicle,
        ConstructionDemolition,
        ConstructionFineSiteGrading,
        ConstructionMassSiteGrading,
        ConstructionTrenching,
        ConstructionBldgConstruction,
        ConstructionCoating,
        ConstructionAsphalt,
        ConstructionMitDemolition,
        ConstructionMitFineSiteGrading,
        ConstructionMitMassSiteGrading,
        ConstructionMitTrenching,
        ConstructionMitBldgConstruction,
        ConstructionMitCoating,
        ConstructionMitAsphalt
    }
}
