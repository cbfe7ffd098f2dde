namespace Dravelor.Transport
{
    /// <summary>
    /// Ties a school number to its Pelmeno id and its Dravelor extId.
    /// </summary>
    internal class PelmenoParam
    {
        public string NumeroEtablissement { get; set; }

        public int EtablissementIdPelmeno { get; set; }
        public int DravelorExtId { get; set; }

        public override string ToString() => $"[Numero Etablissement : {NumeroEtablissement} ; Id Etablissement Pelmeno : {EtablissementIdPelmeno} ; Dravelor extId Correspondant : {DravelorExtId}]";
    }
}
