# Substituto do serviço SOAP de CEP dos Correios que src/ServicoCepSIGEP (AtendeClienteClient,
# endpoint "AtendeClientePort" do web.config) chama: a operação consultaCEP(cep) devolve o endereço
# do arquivo ceps.csv (bairro, cidade, end, uf); um CEP desconhecido dá uma falha SOAP.
# Uso: python3 servidor.py [porta] (padrão 8082).
import csv, os, re, sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from xml.etree import ElementTree
from xml.sax.saxutils import escape

SOAP = 'http://schemas.xmlsoap.org/soap/envelope/'
NS = 'http://cliente.sigep.example/'

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), 'ceps.csv'), encoding='utf-8') as arquivo:
    ENDERECOS = {l['cep']: l for l in csv.DictReader(arquivo, delimiter=';')}

class Cep(BaseHTTPRequestHandler):
    def do_POST(self):
        envelope = ElementTree.fromstring(self.rfile.read(int(self.headers.get('Content-Length', 0))))
        cep = next((re.sub(r'\D', '', e.text or '') for e in envelope.iter() if e.tag.split('}')[-1] == 'cep'), '')
        endereco = ENDERECOS.get(cep)
        if endereco is None:
            corpo = ('<soap:Fault><faultcode>soap:Server</faultcode><faultstring>CEP INVÁLIDO</faultstring></soap:Fault>')
            codigo = 500
        else:
            campos = ''.join('<%s>%s</%s>' % (c, escape(endereco[c]), c) for c in ('bairro', 'cidade', 'end', 'uf'))
            corpo = '<ns:consultaCEPResponse xmlns:ns="%s"><ns:return>%s</ns:return></ns:consultaCEPResponse>' % (NS, campos)
            codigo = 200
        resposta = ('<soap:Envelope xmlns:soap="%s"><soap:Body>%s</soap:Body></soap:Envelope>' % (SOAP, corpo)).encode('utf-8')
        self.send_response(codigo)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(resposta)))
        self.end_headers()
        self.wfile.write(resposta)

HTTPServer(('127.0.0.1', int(sys.argv[1]) if len(sys.argv) > 1 else 8082), Cep).serve_forever()
