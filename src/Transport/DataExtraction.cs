/*
 * Holds one dated row for a site: Statut_Id, Prestation_Id and Regime_Id, an Amount, and the
 * Nb_Passage and Nb_Reservation counts.
 */
using System;

namespace Dravelor.Transport
{
    public class DataExtraction
    {
        public DateTime Date { get; set; }
        public string Site { get; set; }
        public int Statut_Id { get; set; }
        public int Prestation_Id { get; set; }
        public int Regime_Id { get; set; }
        public float Amount { get; set; }
        public int Nb_Passage { get; set; }
        public int Nb_Reservation { get; set; }

    }
}
