# Substituto do serviço de clima HTTP que Componentes.Repositorio.ClimaRepositorio consulta
# (appSetting WeatherUrl): GET /?q=cidade&units=metric|imperial devolve a leitura atual da cidade
# do arquivo clima.csv em JSON (name, weather[0].description, main: temp, temp_min, temp_max,
# humidity); cidade desconhecida dá 404. Uso: python3 servidor.py [porta] (padrão 8081).
import csv, json, os, sys, unicodedata
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlparse, parse_qs

def chave(texto):
    return unicodedata.normalize('NFKD', texto).encode('ascii', 'ignore').decode().strip().lower()

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), 'clima.csv'), encoding='utf-8') as arquivo:
    LEITURAS = {chave(l['cidade']): l for l in csv.DictReader(arquivo, delimiter=';')}

class Clima(BaseHTTPRequestHandler):
    def do_GET(self):
        consulta = parse_qs(urlparse(self.path).query)
        leitura = LEITURAS.get(chave(consulta.get('q', [''])[0]))
        if leitura is None:
            return self.responder(404, {'cod': '404', 'message': 'city not found'})
        graus = (lambda c: round(c * 9 / 5 + 32, 1)) if consulta.get('units') == ['imperial'] else (lambda c: c)
        self.responder(200, {
            'name': leitura['cidade'],
            'weather': [{'description': leitura['descricao']}],
            'main': {'temp': graus(float(leitura['temperatura'])), 'temp_min': graus(float(leitura['minima'])),
                     'temp_max': graus(float(leitura['maxima'])), 'humidity': int(leitura['umidade'])}})

    def responder(self, codigo, dados):
        corpo = json.dumps(dados, ensure_ascii=False).encode('utf-8')
        self.send_response(codigo)
        self.send_header('Content-Type', 'application/json; charset=utf-8')
        self.send_header('Content-Length', str(len(corpo)))
        self.end_headers()
        self.wfile.write(corpo)

HTTPServer(('127.0.0.1', int(sys.argv[1]) if len(sys.argv) > 1 else 8081), Clima).serve_forever()
