namespace Lansazo.AlphaBook.ServicoCep {
    using System.Xml.Serialization;
    using System;
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.servicocep.example/xsd/global/v1")]
    public partial class FalhaType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string cdErroField;
        
        private string cdSistemaOrigemField;
        
        private string dsErroField;
        
        private string dsErroClienteField;
        
        private string dsDetalheDoErroField;
        
        private string txURLHelpField;
        
        private string cdSeverityTypeField;

        /// <remarks/>
        public string cdErro {
            get {
                return this.cdErroField;
            }
            set {
                this.cdErroField = value;
                this.RaisePropertyChanged("cdErro");
            }
        }

        /// <remarks/>
        public string cdSistemaOrigem {
            get {
                return this.cdSistemaOrigemField;
            }
            set {
                this.cdSistemaOrigemField = value;
                this.RaisePropertyChanged("cdSistemaOrigem");
            }
        }

        /// <remarks/>
        public string dsErro {
            get {
                return this.dsErroField;
            }
            set {
                this.dsErroField = value;
                this.RaisePropertyChanged("dsErro");
            }
        }

        /// <remarks/>
        public string dsErroCliente {
            get {
                return this.dsErroClienteField;
            }
            set {
                this.dsErroClienteField = value;
                this.RaisePropertyChanged("dsErroCliente");
            }
        }

        /// <remarks/>
        public string dsDetalheDoErro {
            get {
                return this.dsDetalheDoErroField;
            }
            set {
                this.dsDetalheDoErroField = value;
                this.RaisePropertyChanged("dsDetalheDoErro");
            }
        }

        /// <remarks/>
        public string txURLHelp {
            get {
                return this.txURLHelpField;
            }
            set {
                this.txURLHelpField = value;
                this.RaisePropertyChanged("txURLHelp");
            }
        }

        /// <remarks/>
        public string cdSeverityType {
            get {
                return this.cdSeverityTypeField;
            }
            set {
                this.cdSeverityTypeField = value;
                this.RaisePropertyChanged("cdSeverityType");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.servicocep.example/xsd/global/v1")]
    public partial class EnderecoCepType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string sgTipoLogradouroField;
        
        private string nmLogradouroField;
        
        private string nmBairroField;
        
        private string nmCidadeField;
        
        private string sgUfField;
        
        private string noCepField;

        private string noCepComplementoField;

        /// <remarks/>
        public string sgTipoLogradouro {
            get {
                return this.sgTipoLogradouroField;
            }
            set {
                this.sgTipoLogradouroField = value;
                this.RaisePropertyChanged("sgTipoLogradouro");
            }
        }

        /// <remarks/>
        public string nmLogradouro {
            get {
                return this.nmLogradouroField;
            }
            set {
                this.nmLogradouroField = value;
                this.RaisePropertyChanged("nmLogradouro");
            }
        }

        /// <remarks/>
        public string nmBairro {
            get {
                return this.nmBairroField;
            }
            set {
                this.nmBairroField = value;
                this.RaisePropertyChanged("nmBairro");
            }
        }

        /// <remarks/>
        public string nmCidade {
            get {
                return this.nmCidadeField;
            }
            set {
                this.nmCidadeField = value;
                this.RaisePropertyChanged("nmCidade");
            }
        }

        /// <remarks/>
        public string sgUf {
            get {
                return this.sgUfField;
            }
            set {
                this.sgUfField = value;
                this.RaisePropertyChanged("sgUf");
            }
        }

        /// <remarks/>
        public string noCep {
            get {
                return this.noCepField;
            }
            set {
                this.noCepField = value;
                this.RaisePropertyChanged("noCep");
            }
        }

        /// <remarks/>
        public string noCepComplemento {
            get {
                return this.noCepComplementoField;
            }
            set {
                this.noCepComplementoField = value;
                this.RaisePropertyChanged("noCepComplemento");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.servicocep.example/xsd/global/v1")]
    public partial class FiltroType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string idFiltroField;
        
        private string txOperadorField;
        
        private string txValorDeField;
        
        private string txValorAteField;

        /// <remarks/>
        public string idFiltro {
            get {
                return this.idFiltroField;
            }
            set {
                this.idFiltroField = value;
                this.RaisePropertyChanged("idFiltro");
            }
        }

        /// <remarks/>
        public string txOperador {
            get {
                return this.txOperadorField;
            }
            set {
                this.txOperadorField = value;
                this.RaisePropertyChanged("txOperador");
            }
        }

        /// <remarks/>
        public string txValorDe {
            get {
                return this.txValorDeField;
            }
            set {
                this.txValorDeField = value;
                this.RaisePropertyChanged("txValorDe");
            }
        }

        /// <remarks/>
        public string txValorAte {
            get {
                return this.txValorAteField;
            }
            set {
                this.txValorAteField = value;
                this.RaisePropertyChanged("txValorAte");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ConsultarRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.servicocep.example/xsd/global/v1", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Filtro", IsNullable=false)]
        public FiltroType[] Filtros;
        
        public ConsultarRequest() {
        }
        
        public ConsultarRequest(FiltroType[] Filtros) {
            this.Filtros = Filtros;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ConsultarResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.servicocep.example/xsd/global/v1", Order=0)]
        public EnderecoCepType EnderecoCep;
        
        public ConsultarResponse() {
        }
        
        public ConsultarResponse(EnderecoCepType EnderecoCep) {
            this.EnderecoCep = EnderecoCep;
        }
    }
}
