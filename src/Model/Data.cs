/*
 * Carries the date that PesquisaDataPopup sends through MessagingCenter.
 */
using System;

namespace BrileDex.Model
{
    public class Data
    {
        public DateTime dtInicial { get; set; }
    }
}
